/*
 * Implements IUnitOfWork over one DbContext. Add, Update, Remove and Attach only change the
 * context's change tracker, and nothing reaches the database until Commit or CommitAsync calls
 * SaveChanges. The calculate_* and *_Summary methods send SQL through ExecuteSqlInterpolated at
 * once and bypass the tracker. A transaction from BeginTransaction is opened on the same context,
 * so saves and raw commands issued before it ends run inside it.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Fenvovan.Data.Access.DAL
{
    public class EFUnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// Not readonly because Dispose clears it; this class never creates or disposes the context
        /// itself.
        /// </summary>
        private DbContext _context;
        public EFUnitOfWork(DbContext context)
        {
            this._context = context;
        }
        public DbContext Context => _context;
        /// <summary>
        /// On SQL Server, which the bracketed [dbo] SQL below targets, the Snapshot default needs
        /// snapshot isolation allowed on the database, or statements in the transaction fail.
        /// </summary>
        public ITransaction BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.Snapshot)
        {
            return new DbTransaction(_context.Database.BeginTransaction(isolationLevel));
        }

        public void Add<T>(T obj) where T : class
        {
            // The entity enters the Added state; its INSERT runs only at the next Commit.
            DbSet<T> dbSet = _context.Set<T>();
            dbSet.Add(obj);
        }

        public void Update<T>(T obj) where T : class
        {
            DbSet<T> dbSet = _context.Set<T>();
            // Attach tracks obj as Unchanged and throws if another instance with the same key is
            // already tracked; setting Modified then marks every property changed, so SaveChanges
            // writes all columns.
            dbSet.Attach(obj);
            _context.Entry(obj).State = EntityState.Modified;
        }

        /// <summary>
        /// Explicit implementation: Remove is reachable only through an IUnitOfWork reference, not
        /// an EFUnitOfWork variable.
        /// </summary>
        void IUnitOfWork.Remove<T>(T obj)
        {
            DbSet<T> dbSet = _context.Set<T>();
            dbSet.Remove(obj);
        }

        public IQueryable<T> Query<T>() where T : class
        {
            // Queries run when enumerated, and their results are tracked by this same context.
            return _context.Set<T>();
        }

        public void Commit()
        {
            // The affected-row count returned by SaveChanges is discarded.
            _context.SaveChanges();
        }
        public async Task CommitAsync()
        {
            await _context.SaveChangesAsync();
        }
        public void calculate_SafetyGrades(int TaxId, int VendorId, DateTime date)
        {
            // Interpolated values are sent as database parameters, not spliced into the text, and
            // the command runs immediately, independent of Commit.
            _context.Database.ExecuteSqlInterpolated($"calculate_SafetyGrade {TaxId},{VendorId},{date}");
        }
        public void calculate_FinancialGrades(int TaxId, int VendorId, DateTime date)
        {
            _context.Database.ExecuteSqlInterpolated($"calculate_FinancialGrades {TaxId},{VendorId},{date}");
        }
        public void calculate_FinancialGrades_Interim(int TaxId, int VendorId, DateTime date)
        {
            _context.Database.ExecuteSqlInterpolated($"calculate_FinancialGrades_Interim {TaxId},{VendorId},{date}");
        }
        public void Insert_Summary(int TaxId, int VendorId,string ProjectName, string ProjectNotes, int SubContractValue, string SafetyReviewRiskInput, string ProposedRiskMigration, string TypeOfFinancials, DateTime? DateOfSubFinancials,
            decimal CSRTSingleLimit, decimal CSRTAggLimit, int YearsOfOperation, decimal LargestIndicatedJob, string Bondable, decimal BondableSingleLimit, decimal BondableAggLimit, string SignaturePage, string RedFlagsNotes,
            string RedFlagsDBNotes, string RiskFinancialGrade, string RiskFinancialGradeNotes, DateTime PrequalificationExpiryDate, DateTime? ApprovalDate, DateTime CreatedDate, DateTime UpdatedDate, string CreateUser, string UpdatedUser)
        {
            // IsDeleted is always written as the literal 0; every other column takes its
            // same-named argument, including CreatedDate and UpdatedDate as supplied.
            _context.Database.ExecuteSqlInterpolated($@"INSERT INTO [dbo].[SummaryNew]([TaxId],[VendorId],[ProjectName],
                [ProjectNotes],[SubContractValue],[SafetyReviewRiskInput],[ProposedRiskMigration],[TypeOfFinancials],
                [DateOfSubFinancials],[CSRTSingleLimit],[CSRTAggLimit],[YearsOfOperation],[LargestIndicatedJob],[Bondable],
                [BondableSingleLimit],[BondableAggLimit],[SignaturePage],[RedFlagsNotes],[RedFlagsDBNotes],[RiskFinancialGrade],
                [RiskFinancialGradeNotes],[PrequalificationExpiryDate],[ApprovalDate],[CreatedDate],[UpdatedDate],[CreateUser],
                [UpdatedUser],[IsDeleted]) values ({TaxId},{VendorId},{ProjectName},
                {ProjectNotes},{SubContractValue},{SafetyReviewRiskInput},{ProposedRiskMigration},{TypeOfFinancials},
                {DateOfSubFinancials},{CSRTSingleLimit},{CSRTAggLimit},{YearsOfOperation},{LargestIndicatedJob},{Bondable},
                {BondableSingleLimit},{BondableAggLimit},{SignaturePage},{RedFlagsNotes},{RedFlagsDBNotes},{RiskFinancialGrade},
                {RiskFinancialGradeNotes},{PrequalificationExpiryDate},{ApprovalDate},{CreatedDate},{UpdatedDate},{CreateUser},
                {UpdatedUser},0)");
        }
        public void Update_Summary(int TaxId, int VendorId, string ProjectName, string ProjectNotes, int SubContractValue, string SafetyReviewRiskInput, string ProposedRiskMigration, string TypeOfFinancials, DateTime? DateOfSubFinancials,
              decimal CSRTSingleLimit, decimal CSRTAggLimit, int YearsOfOperation, decimal LargestIndicatedJob, string Bondable, decimal BondableSingleLimit, decimal BondableAggLimit, string SignaturePage, string RedFlagsNotes,
              string RedFlagsDBNotes, string RiskFinancialGrade, string RiskFinancialGradeNotes, DateTime PrequalificationExpiryDate, DateTime? ApprovalDate, DateTime CreatedDate, DateTime UpdatedDate, string CreateUser, string UpdatedUser)
        {
            // Rows match on TaxId, VendorId and YearsOfOperation, so YearsOfOperation filters
            // rather than sets; all matches are updated and none leaves the table unchanged.
            // UpdatedDate comes from DateTime.Now, and the CreatedDate, UpdatedDate and CreateUser
            // arguments are unused.
            _context.Database.ExecuteSqlInterpolated($@"Update SummaryNew set ProjectName={ProjectName},
                ProjectNotes={ProjectNotes},SubContractValue={SubContractValue},SafetyReviewRiskInput={SafetyReviewRiskInput},
                ProposedRiskMigration={ProposedRiskMigration},TypeOfFinancials={TypeOfFinancials},DateOfSubFinancials={DateOfSubFinancials},
                CSRTSingleLimit={CSRTSingleLimit},CSRTAggLimit={CSRTAggLimit},LargestIndicatedJob={LargestIndicatedJob},
                Bondable={Bondable},BondableSingleLimit={BondableSingleLimit},BondableAggLimit={BondableAggLimit},SignaturePage={SignaturePage},
                RedFlagsNotes={RedFlagsNotes},RedFlagsDBNotes={RedFlagsDBNotes},RiskFinancialGrade={RiskFinancialGrade},
                RiskFinancialGradeNotes={RiskFinancialGradeNotes},PrequalificationExpiryDate={PrequalificationExpiryDate},
                ApprovalDate={ApprovalDate},UpdatedDate={DateTime.Now},
                UpdatedUser={UpdatedUser} where TaxId={TaxId} and VendorId={VendorId} and YearsOfOperation={YearsOfOperation}");
        }
        public void Attach<T>(T obj) where T : class
        {
            DbSet<T> dbSet = _context.Set<T>();
            // Tracks obj as Unchanged, so Commit writes nothing for it unless its properties
            // change afterwards.
            dbSet.Attach(obj);
        }
        public void Dispose()
        {
            // Only drops the reference; the DbContext itself is not disposed here.
            _context = null;
        }
    }
}
