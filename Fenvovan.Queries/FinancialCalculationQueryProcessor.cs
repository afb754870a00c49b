/*
 * Reads and writes a company's financial statement records through a unit of work, and closes
 * interim reviews. Create and Update copy a DTO onto a FinancialCalculation entity through
 * mapDtoEntity, stamp dates and users, then commit. Delete only flags a record as deleted.
 * executeSp passes a tax id, vendor id and date to one of three grade calculations on the unit of
 * work. The interim methods find an organization's open InterimReview by company, tax id and
 * vendor id, close it, set the organization's prequalification status and save every change in one
 * commit.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Data.Model;
using System;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenvovan.Api.Models;

namespace Fenvovan.Queries
{
    public class FinancialCalculationQueryProcessor : IFinancialCalculationQueryProcessor
    {
        /// <summary>
        /// Every query, change, commit and grade calculation in this class goes through this unit
        /// of work, so changes staged by one call are saved together by its single Commit or
        /// CommitAsync.
        /// </summary>
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IOrganizationQueryProcessor _query;
        /// <summary>
        /// Each dependency is required. A null argument throws ArgumentNullException naming that
        /// parameter, so a half-built processor cannot exist.
        /// </summary>
        public FinancialCalculationQueryProcessor(IUnitOfWork uow, IHttpContextAccessor httpContextAccessor, IHostingEnvironment hostingEnvironment, IOrganizationQueryProcessor query)
        {
            _uow = uow ?? throw new ArgumentNullException(nameof(uow));
            _query = query ?? throw new ArgumentNullException(nameof(query));
            _hostingEnvironment = hostingEnvironment ?? throw new ArgumentNullException(nameof(hostingEnvironment));
            _httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
        }

        //
        // Summary:
        //     Process Request to Create Financial Calculation
        //
        // Parameters:
        //   model:
        //     Financial calculation data
        //
        // Returns:
        //     return created financial calculation
        //
        public async Task<FinancialCalculation> Create(FinancialCalculationDTO model)
        {
            // mapDtoEntity fills the business fields but not Id, dates or users, so those are set
            // here. Id is left to the store when the commit runs.
            var financialCal = new FinancialCalculation();
            financialCal = mapDtoEntity(model, financialCal);
            // Both timestamps use local time from DateTime.Now, so a new record starts with equal
            // created and updated dates.
            financialCal.CreatedDate = DateTime.Now;
            financialCal.UpdatedDate = DateTime.Now;
            financialCal.CreateUser = model.CreatedBy;
            financialCal.UpdatedUser = model.UpdatedBy;
            // Nothing is written until CommitAsync runs. The returned entity is the same instance
            // that was added.
            _uow.Add(financialCal);
            await _uow.CommitAsync();
            return financialCal;
        }
        //
        // Summary:
        //     Process Request to Delete Financial Calculation
        //
        // Parameters:
        //   id   :
        //     Id of model
        //
        public async Task Delete(int id)
        {
            // Get() does not filter out deleted rows, so an already deleted record is still found
            // here and is handled by the IsDeleted check below instead of raising
            // NotFoundException.
            var financialCal = Get().FirstOrDefault(u => u.Id == id);
            if (financialCal == null)
            {
                throw new NotFoundException("Financial calculation details not found");
            }
            // Deleting twice is harmless: a record that is already flagged returns at once without
            // touching UpdatedDate or committing.
            if (financialCal.IsDeleted) return;

            // This is a soft delete: the row stays in the store with IsDeleted set, and queries
            // that respect the flag, such as GetFinancialStatementByCompanyId, stop returning it.
            financialCal.UpdatedDate = DateTime.Now;
            financialCal.IsDeleted = true;
            await _uow.CommitAsync();
        }
        //
        // Summary:
        //     Process Request to Get Financial Calculation Details
        //
        // Returns:
        //     return Financial calculation data
        //
        public IQueryable<FinancialCalculation> Get()
        {
            // The query is deferred, so callers can add filters before it runs. Deleted records
            // are included.
            return _uow.Query<FinancialCalculation>();
        }
        //
        // Summary:
        //     Process Request to Get Financial Calculation Details By Id
        //
        // Parameters:
        //   id   :
        //     Id of model
        //
        // Returns:
        //     return Financial calculation data
        //
        public IQueryable<FinancialCalculation> Get(int id, int companyId, int Year)
        {
            // Returns a query of at most one row, matched on Id alone.
            return _uow.Query<FinancialCalculation>().Where(s => s.Id == id);
        }
        #region Calculate Finance
        /// <summary>
        /// Picks one of three stored calculations. Only the exact, case-sensitive Type "safety"
        /// runs the safety grades, and isInterim is then ignored. Any other Type, including null,
        /// runs the financial grades, in their interim form only when isInterim is true.
        /// </summary>
        public void executeSp(FinanceCalculate financeCalculate, bool isInterim = false)
        {
            if (financeCalculate.Type == "safety")
            {
                _uow.calculate_SafetyGrades(financeCalculate.Taxid,
                                            financeCalculate.VendorId,
                                            financeCalculate.FinanceDate);
            }
            else
            {
                if (isInterim)
                {
                    _uow.calculate_FinancialGrades_Interim(financeCalculate.Taxid,
                                                           financeCalculate.VendorId,
                                                           financeCalculate.FinanceDate);
                }
                else
                {
                    _uow.calculate_FinancialGrades(financeCalculate.Taxid,
                                                   financeCalculate.VendorId,
                                                   financeCalculate.FinanceDate);
                }
            }
        }
        #endregion

        #region CancelInterim
        public async Task<string> UpdateCancelInterim(int id)
        {
            return "";
        }
        public async Task<FinancialCalculation> Update(int id, FinancialCalculationDTO model)
        {
            // As in Delete, a record already flagged as deleted can still be found and updated
            // here.
            var financialCal = Get().FirstOrDefault(u => u.Id == id);

            if (financialCal == null)
            {
                throw new NotFoundException("Financial calculation details not found");
            }

            if (financialCal != null)
            {
                // The stored ratios and scores are copied onto the incoming model before mapping,
                // so mapDtoEntity writes them back unchanged. Any values the caller sent for these
                // computed fields are discarded, and only the raw statement inputs are taken from
                // the request.
                model.RevenueToNWEquity = financialCal.RevenueToNWEquity;
                model.NetWorthtoBacklog = financialCal.NetWorthtoBacklog;
                model.NetWorthScore = financialCal.NetWorthScore;
                model.QuickRatio = financialCal.QuickRatio;
                model.CurrentRatio = financialCal.CurrentRatio;
                model.RevenueWorkingCaptial = financialCal.RevenueWorkingCaptial;
                model.UnderbillingWorkingCaptial = financialCal.UnderbillingWorkingCaptial;
                model.WorkingCapitalScore = financialCal.WorkingCapitalScore;
                model.DebtToEquity = financialCal.DebtToEquity;
                model.DebtToNetWorth = financialCal.DebtToNetWorth;
                model.LeverageScore = financialCal.LeverageScore;
                model.ReturnOnEquity = financialCal.ReturnOnEquity;
                model.GrossProfit = financialCal.GrossProfit;
                model.NetProfit = financialCal.NetProfit;
                model.TwoYearChangeInNetWorth = financialCal.TwoYearChangeInNetWorth;
                model.ProfitabilityScore = financialCal.ProfitabilityScore;
                model.RevenueOverReceivables = financialCal.RevenueOverReceivables;
                model.CostofRevToPayables = financialCal.CostofRevToPayables;
                model.OperationEfficiencyScore = financialCal.OperationEfficiencyScore;
                model.FiveXWorkingCaptial = financialCal.FiveXWorkingCaptial;
                model.OneFourthAnnualRevenue = financialCal.OneFourthAnnualRevenue;
                model.TangibleNetWorth = financialCal.TangibleNetWorth;
                model.NetCash = financialCal.NetCash;

                // The grade follows the caller only when one is supplied. A null incoming grade
                // keeps the stored grade, while any non-null grade replaces it.
                if (model.FinancialGrade == null && financialCal.FinancialGrade != null)
                {
                    model.FinancialGrade = financialCal.FinancialGrade;
                }
            }

            // mapDtoEntity also sets Interim from model.IsInterim, so an update can turn a regular
            // statement into an interim one or back.
            financialCal = mapDtoEntity(model, financialCal);
            financialCal.UpdatedDate = DateTime.Now;
            // CreateUser and CreatedDate are left as stored, and only the update stamp changes.
            financialCal.UpdatedUser = model.UpdatedBy;
            _uow.Update(financialCal);
            await _uow.CommitAsync();
            return financialCal;
        }
        /// <summary>
        /// isInterim is compared with the integer Interim column, so the default 0 returns regular
        /// statements and 1 returns interim ones. Deleted rows are left out.
        /// </summary>
        public IQueryable<FinancialCalculationDTO> GetFinancialStatementByCompanyId(int companyId, int isInterim = 0)
        {
            var query = _uow.Query<FinancialCalculation>()
                                .Where(s => s.CompanyId == companyId && s.Interim == isInterim && !s.IsDeleted)
                                .Select(model => new FinancialCalculationDTO
                                {
                                    isDataAvailable = true,
                                    AccountsPayableRetainage = model.AccountsPayableRetainage,
                                    AccountsReceivableRetainage = model.AccountsReceivableRetainage,
                                    BacklogLast = model.BacklogLast,
                                    CashEquivalents = model.CashEquivalents,
                                    CompanyId = model.CompanyId,
                                    CostOfGoodSold = model.CostOfGoodSold,
                                    DBPayIndex = model.DBPayIndex,
                                    Equity = model.Equity,
                                    FinancialYearEndDate = model.FinancialYearEndDate,
                                    IntagibleAssets = model.IntagibleAssets,
                                    LineofCredit = model.LineofCredit,
                                    UnusedLineofCredit = model.UnusedLineofCredit,
                                    MarketableSecurities = model.MarketableSecurities,
                                    NetIncomeBeforeTaxes = model.NetIncomeBeforeTaxes,
                                    Overbillings = model.Overbillings,
                                    PPPLoan = model.PPPLoan,
                                    Revenue = model.Revenue,
                                    TotalAssets = model.TotalAssets,
                                    TotalCurrentAssets = model.TotalCurrentAssets,
                                    TotalCurrentLiabilities = model.TotalCurrentLiabilities,
                                    TotalLiabilities = model.TotalLiabilities,
                                    Underbillings = model.Underbillings,
                                    CostofRevToPayables = model.CostofRevToPayables,
                                    DebtToEquity = model.DebtToEquity,
                                    DebtToNetWorth = model.DebtToNetWorth,
                                    FinancialGrade = model.FinancialGrade,
                                    FiveXWorkingCaptial = model.FiveXWorkingCaptial,
                                    GrossProfit = model.GrossProfit,
                                    Id = model.Id,
                                    LeverageScore = model.LeverageScore,
                                    NetCash = model.NetCash,
                                    NetProfit = model.NetProfit,
                                    NetWorthScore = model.NetWorthScore,
                                    NetWorthtoBacklog = model.NetWorthtoBacklog,
                                    OneFourthAnnualRevenue = model.OneFourthAnnualRevenue,
                                    OperationEfficiencyScore = model.OperationEfficiencyScore,
                                    ProfitabilityScore = model.ProfitabilityScore,
                                    ReturnOnEquity = model.ReturnOnEquity,
                                    RevenueOverReceivables = model.RevenueOverReceivables,
                                    RevenueToNWEquity = model.RevenueToNWEquity,
                                    RevenueWorkingCaptial = model.RevenueWorkingCaptial,
                                    TangibleNetWorth = model.TangibleNetWorth,
                                    TwoYearChangeInNetWorth = model.TwoYearChangeInNetWorth,
                                    UnderbillingWorkingCaptial = model.UnderbillingWorkingCaptial,
                                    WorkingCapitalScore = model.WorkingCapitalScore,
                                    LineofCreditPayable = model.LineofCreditPayable,
                                    TaxId = model.TaxId,
                                    VendorId = model.VendorId,
                                    CurrentRatio = model.CurrentRatio,
                                    QuickRatio = model.QuickRatio,
                                    IsInterim = (model.Interim == 1),
                                }
                                ).OrderByDescending(s => s.FinancialYearEndDate.Year);

            return query;
        }

        public bool CancelInterimReview(InterimDTO interimDTO)
        {
            try
            {
                // A missing organization or missing open review makes the next statements throw,
                // and the catch below turns that into false, so callers see false both for a
                // failed save and for nothing to cancel.
                var organization = _uow.Query<Organization>().FirstOrDefault(o => o.Id == interimDTO.CompanyID);
                // An open review is one for the same company, tax id and vendor id that is not
                // deleted, not cancelled and has no end date. The first such row is taken.
                var interimReview = _uow.Query<InterimReview>().FirstOrDefault(s => s.CompanyId == organization.Id && s.TaxId == organization.TaxID && s.VendorId == organization.VendorID && !s.IsDeleted && !s.Cancelled && !s.InterimEndDate.HasValue);

                // This overload marks the review cancelled but leaves InterimEndDate empty, and it
                // removes no financial records.
                interimReview.Cancelled = true;
                interimReview.UpdatedDate = DateTime.Now;
                interimReview.UpdatedUser = interimDTO.ModifiedBy;

                // Cancelling restores the prequalification status the organization had before the
                // review began, as saved in PrevStatus.
                organization.PreQualification_Status = interimReview.PrevStatus;
                organization.UpdatedDate = DateTime.Now;
                organization.UpdatedUser = interimDTO.ModifiedBy;
                _uow.Update(organization);
                // The organization change and the review change are saved in one commit.
                _uow.Update(interimReview);
                // A synchronous commit, unlike the async overload below.
                _uow.Commit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Does more than the InterimDTO overload: it also stamps the review's end date and removes
        /// the latest interim statement and interim summary. Any exception, including a missing
        /// organization or open review, returns false.
        /// </summary>
        public async Task<bool> CancelInterimReview(int companyID, string modifiedBy)
        {
            try
            {
                var organization = _uow.Query<Organization>().FirstOrDefault(o => o.Id == companyID);
                var interimReview = _uow.Query<InterimReview>().FirstOrDefault(s => s.CompanyId == organization.Id && s.TaxId == organization.TaxID && s.VendorId == organization.VendorID && !s.IsDeleted && !s.Cancelled && !s.InterimEndDate.HasValue);

                interimReview.Cancelled = true;
                interimReview.InterimEndDate = DateTime.Now;
                interimReview.UpdatedDate = DateTime.Now;
                interimReview.UpdatedUser = modifiedBy;
                _uow.Update(interimReview);

                // Picks the most recently created interim statement for the company, deleted or
                // not, and removes it from the store instead of flagging it. If none exists, the
                // step is skipped.
                var financialStatement = _uow.Query<FinancialCalculation>().Where(s => s.CompanyId == companyID && s.Interim == 1).OrderByDescending(s => s.CreatedDate).FirstOrDefault();
                if (financialStatement != null)
                {
                    _uow.Remove(financialStatement);
                }

                // Summary.Interim is a boolean, unlike the integer flag on FinancialCalculation.
                // The newest interim summary by CreatedDate is removed the same way.
                var financialSummary = _uow.Query<Summary>().Where(s => s.CompanyId == companyID && s.Interim).OrderByDescending(s => s.CreatedDate).FirstOrDefault();
                if (financialSummary != null)
                {
                    _uow.Remove(financialSummary);
                }

                // The status restore and all removals and updates above are saved by the one
                // CommitAsync below, so they succeed or fail together.
                organization.PreQualification_Status = interimReview.PrevStatus;
                organization.UpdatedDate = DateTime.Now;
                organization.UpdatedUser = modifiedBy;
                _uow.Update(organization);
                await _uow.CommitAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes an interim review when the work is finished instead of cancelled. It has no
        /// try/catch, so errors reach the caller, and it returns true whenever it completes.
        /// </summary>
        public async Task<bool> InterimUpdate(int companyID)
        {

            var organization = _uow.Query<Organization>().FirstOrDefault(o => o.Id == companyID);
            var interimReview = _uow.Query<InterimReview>().FirstOrDefault(s => s.CompanyId == organization.Id && s.TaxId == organization.TaxID && s.VendorId == organization.VendorID && !s.IsDeleted && !s.Cancelled && !s.InterimEndDate.HasValue);
            // With no open review, the review step is skipped, but the statement and status steps
            // below still run.
            if (interimReview != null)
            {
                // The review is both cancelled and given an end date, so the open-review filter no
                // longer matches it. UpdatedUser is not set here.
                interimReview.Cancelled = true;
                interimReview.InterimEndDate = DateTime.Now;
                interimReview.UpdatedDate = DateTime.Now;
                _uow.Update(interimReview);
            }

            // Ordering happens before FirstOrDefault, so among undeleted interim statements for
            // the same company, tax id and vendor id, the one updated most recently is flagged as
            // deleted.
            var financial = _uow.Query<FinancialCalculation>().OrderByDescending(a => a.UpdatedDate).FirstOrDefault(s => s.CompanyId == organization.Id && s.TaxId == organization.TaxID && s.VendorId == organization.VendorID && !s.IsDeleted && s.Interim == 1);
            if (financial != null)
            {
                financial.IsDeleted = true;
                financial.UpdatedDate = DateTime.Now;
                _uow.Update(financial);

            }

            // Unlike the cancel methods, the status is set to this fixed value, not restored from
            // PrevStatus.
            organization.PreQualification_Status = "Reviewed & Prequalified";

            _uow.Update(organization);
            // The review, statement and organization changes are saved together in this single
            // commit.
            await _uow.CommitAsync();
            return true;
        }
        #endregion

        #region Map

        /// <summary>
        /// Copies the statement fields from the DTO onto the given entity and returns that same
        /// instance. Id, dates and users are left alone, so Create and Update stamp them
        /// themselves.
        /// </summary>
        private FinancialCalculation mapDtoEntity(FinancialCalculationDTO model, FinancialCalculation financialCal)
        {
            financialCal.AccountsPayableRetainage = model.AccountsPayableRetainage;
            financialCal.AccountsReceivableRetainage = model.AccountsReceivableRetainage;
            financialCal.BacklogLast = model.BacklogLast;
            financialCal.CashEquivalents = model.CashEquivalents;
            financialCal.CompanyId = model.CompanyId;
            financialCal.CostOfGoodSold = model.CostOfGoodSold;
            financialCal.DBPayIndex = model.DBPayIndex;
            financialCal.Equity = model.Equity;
            financialCal.FinancialYearEndDate = model.FinancialYearEndDate;
            financialCal.IntagibleAssets = model.IntagibleAssets;
            financialCal.LineofCredit = model.LineofCredit;
            financialCal.UnusedLineofCredit = model.UnusedLineofCredit;
            financialCal.MarketableSecurities = model.MarketableSecurities;
            financialCal.NetIncomeBeforeTaxes = model.NetIncomeBeforeTaxes;
            financialCal.Overbillings = model.Overbillings;
            financialCal.PPPLoan = model.PPPLoan;
            financialCal.Revenue = model.Revenue;
            financialCal.TotalAssets = model.TotalAssets;
            financialCal.TotalCurrentAssets = model.TotalCurrentAssets;
            financialCal.TotalLiabilities = model.TotalLiabilities;
            financialCal.TotalCurrentLiabilities = model.TotalCurrentLiabilities;
            financialCal.Underbillings = model.Underbillings;
            financialCal.UnusedLineofCredit = model.UnusedLineofCredit;
            financialCal.CostofRevToPayables = model.CostofRevToPayables;
            financialCal.DebtToEquity = model.DebtToEquity;
            financialCal.DebtToNetWorth = model.DebtToNetWorth;
            financialCal.FinancialGrade = model.FinancialGrade;
            financialCal.FiveXWorkingCaptial = model.FiveXWorkingCaptial;
            financialCal.GrossProfit = model.GrossProfit;
            financialCal.LeverageScore = model.LeverageScore;
            financialCal.NetCash = model.NetCash;
            financialCal.NetProfit = model.NetProfit;
            financialCal.NetWorthScore = model.NetWorthScore;
            financialCal.NetWorthtoBacklog = model.NetWorthtoBacklog;
            financialCal.OneFourthAnnualRevenue = model.OneFourthAnnualRevenue;
            financialCal.OperationEfficiencyScore = model.OperationEfficiencyScore;
            financialCal.ProfitabilityScore = model.ProfitabilityScore;
            financialCal.ReturnOnEquity = model.ReturnOnEquity;
            financialCal.RevenueOverReceivables = model.RevenueOverReceivables;
            financialCal.RevenueToNWEquity = model.RevenueToNWEquity;
            financialCal.RevenueWorkingCaptial = model.RevenueWorkingCaptial;
            financialCal.TangibleNetWorth = model.TangibleNetWorth;
            financialCal.TwoYearChangeInNetWorth = model.TwoYearChangeInNetWorth;
            financialCal.UnderbillingWorkingCaptial = model.UnderbillingWorkingCaptial;
            financialCal.WorkingCapitalScore = model.WorkingCapitalScore;
            financialCal.TaxId = model.TaxId;
            financialCal.VendorId = model.VendorId;
            financialCal.LineofCreditPayable = model.LineofCreditPayable;
            // The DTO's boolean becomes the integer column, with true stored as 1 and false as 0,
            // which matches the Interim == 1 tests used by the interim queries above.
            financialCal.Interim = model.IsInterim ? 1 : 0;
            return financialCal;
        }
        #endregion
    }
}
