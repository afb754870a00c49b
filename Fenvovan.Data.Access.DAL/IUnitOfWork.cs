/*
 * Declares the persistence abstractions: ITransaction for an explicit database transaction, and
 * IUnitOfWork for staging entity changes, querying, saving, and running grade calculations and
 * summary writes directly. Callers hold these interfaces rather than a DbContext, and both are
 * disposable, so their lifetimes can be scoped with using.
 */
using System.Data;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Data.Access.DAL
{
    public interface ITransaction : IDisposable
    {
        void Commit();
        void Rollback();
    }

    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// Calls made through this interface use this Snapshot default, whatever default the
        /// implementing class declares.
        /// </summary>
        ITransaction BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.Snapshot);
        void Add<T>(T obj) where T : class;
        void Update<T>(T obj) where T : class;
        void Remove<T>(T obj) where T : class;
        IQueryable<T> Query<T>() where T : class;
        /// <summary>
        /// Commit and CommitAsync persist staged Add, Update and Remove changes; the calculate and
        /// Summary members below run separately and do not wait for them.
        /// </summary>
        void Commit();
        Task CommitAsync();
        void calculate_FinancialGrades(int TaxId, int VendorId, DateTime date);
        void calculate_FinancialGrades_Interim(int TaxId, int VendorId, DateTime date);
        void calculate_SafetyGrades(int TaxId, int VendorId, DateTime date);
        void Insert_Summary(int TaxId, int VendorId, string ProjectName, string ProjectNotes, int SubContractValue, string SafetyReviewRiskInput, string ProposedRiskMigration, string TypeOfFinancials, DateTime? DateOfSubFinancials,
               decimal CSRTSingleLimit, decimal CSRTAggLimit, int YearsOfOperation, decimal LargestIndicatedJob, string Bondable, decimal BondableSingleLimit, decimal BondableAggLimit, string SignaturePage, string RedFlagsNotes,
               string RedFlagsDBNotes, string RiskFinancialGrade, string RiskFinancialGradeNotes, DateTime PrequalificationExpiryDate, DateTime? ApprovalDate, DateTime CreatedDate, DateTime UpdatedDate, string CreateUser, string UpdatedUser);
        void Update_Summary(int TaxId, int VendorId, string ProjectName, string ProjectNotes, int SubContractValue, string SafetyReviewRiskInput, string ProposedRiskMigration, string TypeOfFinancials, DateTime? DateOfSubFinancials,
            decimal CSRTSingleLimit, decimal CSRTAggLimit, int YearsOfOperation, decimal LargestIndicatedJob, string Bondable, decimal BondableSingleLimit, decimal BondableAggLimit, string SignaturePage, string RedFlagsNotes,
            string RedFlagsDBNotes, string RiskFinancialGrade, string RiskFinancialGradeNotes, DateTime PrequalificationExpiryDate, DateTime? ApprovalDate, DateTime CreatedDate, DateTime UpdatedDate, string CreateUser, string UpdatedUser);
        /// <summary>
        /// Unlike Update, Attach starts tracking without marking the object changed.
        /// </summary>
        void Attach<T>(T obj) where T : class;
    }
}
