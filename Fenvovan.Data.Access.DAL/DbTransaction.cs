/*
 * Wraps an EF Core IDbContextTransaction behind ITransaction, so callers can commit, roll back or
 * dispose it without touching EF Core types; each method forwards straight to the wrapped
 * transaction.
 */
using Microsoft.EntityFrameworkCore.Storage;

namespace Fenvovan.Data.Access.DAL
{
    public class DbTransaction : ITransaction
    {
        private readonly IDbContextTransaction _efTransaction;
        public DbTransaction(IDbContextTransaction efTransaction)
        {
            _efTransaction = efTransaction;
        }
        public void Commit()
        {
            _efTransaction.Commit();
        }

        public void Rollback()
        {
            _efTransaction.Rollback();
        }

        public void Dispose()
        {
            _efTransaction.Dispose();
        }
    }
}
