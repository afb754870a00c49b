/*
 * Keeps the per-company summary review records and builds the read models around them. Create and
 * Update copy a SummaryDto onto a Summary entity through mapSummary. Delete sets the IsDeleted
 * flag, and both Get overloads hide deleted rows. GetSummaryDTOs combines the company's summary,
 * personnel, organization and latest approved safety and financial calculations into one
 * SummaryDTO and derives several percentages from them. GetInterimSummary builds the interim
 * version from the company's interim summary, or from an approved summary with its limits and
 * grades cleared. CancelInterimReview cancels the open interim review and restores the
 * organization's earlier status in one commit.
 */
using Fenvovan.Data.Access.DAL;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Fenvovan.Data.Model;
using Fenvovan.Api.Common.Exceptions;
using System.Linq;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Fenvovan.Api.Models;

namespace Fenvovan.Queries
{
    public class SummaryQueryProcessor : ISummaryQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private FenvovanContext _context;
        public IConfiguration Configuration { get; }
        public SummaryQueryProcessor(IUnitOfWork uow, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, FenvovanContext context)
        {
            _uow = uow;
            _hostingEnvironment = hostingEnvironment;
            _httpContextAccessor = httpContextAccessor;
            _context = context;
        }
        public async Task<Summary> Create(SummaryDto model)
        {
            var summary = mapSummary(model);
            // Id 0 marks the entity as new; mapSummary never copies an Id from the DTO.
            summary.Id = 0;
            _uow.Add(summary);
            await _uow.CommitAsync();

            return summary;
        }
        /// <summary>
        /// With no summaryData a new entity is created. Otherwise the given entity is overwritten
        /// in place, so every listed field is replaced, even by nulls from the DTO.
        /// </summary>
        private Summary mapSummary(SummaryDto model,Summary summaryData=null)
        {
            var summary = (summaryData == null)?new Summary():summaryData;
            summary.ApprovedDate = model.ApprovedDate;
            summary.Bondable = model.Bondable;
            summary.BondableAggLimit = model.BondableAggLimit;
            summary.BondableSingleLimit = model.BondableSingleLimit;
            summary.CompanyId = model.CompanyId;
            summary.CSRTAggLimit = model.CSRTAggLimit;
            summary.CSRTSingleLimit = model.CSRTSingleLimit;
            // .Value throws InvalidOperationException when DateOfSubFinancials is null, so callers
            // must supply it.
            summary.DateOfSubFinancials = model.DateOfSubFinancials.Value;
            summary.IsDeleted = false;
            summary.LargestIndicatedJob = model.LargestIndicatedJob;
            summary.ProjectName = model.ProjectName;
            summary.ProjectNotes = model.ProjectNotes;
            summary.ProposedRiskMigration = model.ProposedRiskMigration;
            summary.RedFlagsDBNotes = model.RedFlagsDBNotes;
            summary.RedFlagsNotes = model.RedFlagsNotes;
            // Missing grade text is stored as an empty string rather than null.
            summary.RiskFinancialGrade = model.RiskFinancialGrade ?? "";
            summary.RiskFinancialGradeNotes = model.RiskFinancialGradeNotes ?? "";
            summary.SafetyReviewRiskInput = model.SafetyReviewRiskInput;
            summary.SignaturePage = model.SignaturePage;
            summary.SubContractValue = model.SubContractValue;
            summary.TypeOfFinancials = model.TypeOfFinancials;
            summary.YearOfWork = model.YearOfWork;
            summary.PrequalificationExpiryDate = model.PrequalificationExpiryDate;
            // Creation fields are set only when Id is 0 or less. Updates of stored rows therefore
            // keep the original creator and date.
            if (summary.Id <= 0)
            {
                summary.CreatedDate = System.DateTime.Now;
                summary.CreateUser = model.CreatedBy;
            }
            summary.UpdatedDate = System.DateTime.Now;
            summary.UpdatedUser = model.UpdatedBy;
            summary.Interim = model.Interim;
            return summary;
        }
        /// <summary>
        /// This is the reverse of mapSummary. A null model returns the target DTO unchanged. Id is
        /// copied, but IsDeleted, Interim, DateOfSubFinancials and the audit fields are not.
        /// </summary>
        private SummaryDto mapSummaryDto(Summary model, SummaryDto summaryData = null)
        {
            var summary = (summaryData == null) ? new SummaryDto() : summaryData;
            if (model == null) return summary;
            summary.ApprovedDate = model.ApprovedDate;
            summary.Bondable = model.Bondable;
            summary.BondableAggLimit = model.BondableAggLimit;
            summary.BondableSingleLimit = model.BondableSingleLimit;
            summary.CompanyId = model.CompanyId;
            summary.CSRTAggLimit = model.CSRTAggLimit;
            summary.CSRTSingleLimit = model.CSRTSingleLimit;
            summary.LargestIndicatedJob = model.LargestIndicatedJob;
            summary.ProjectName = model.ProjectName;
            summary.ProjectNotes = model.ProjectNotes;
            summary.ProposedRiskMigration = model.ProposedRiskMigration;
            summary.RedFlagsDBNotes = model.RedFlagsDBNotes;
            summary.RedFlagsNotes = model.RedFlagsNotes;
            summary.RiskFinancialGrade = model.RiskFinancialGrade;
            summary.RiskFinancialGradeNotes = model.RiskFinancialGradeNotes;
            summary.SafetyReviewRiskInput = model.SafetyReviewRiskInput;
            summary.SignaturePage = model.SignaturePage;
            summary.SubContractValue = model.SubContractValue;
            summary.TypeOfFinancials = model.TypeOfFinancials;
            summary.YearOfWork = model.YearOfWork;
            summary.PrequalificationExpiryDate = model.PrequalificationExpiryDate;
            summary.Id = model.Id;
            return summary;
        }
        /// <summary>
        /// The id is used both as CompanyId and as the Organization key. Deleted summary rows are
        /// left out.
        /// </summary>
        public SummaryDTO GetSummaryDTOs(int id)
        {
            // Ratios are multiplied by 100 to give percentages. The stored five-times working
            // capital is divided by 5 to get one times.
            var overbillingBOC = 100;
            var fiveTimes = 5;
            var summary = _uow.Query<Summary>().Where(s => s.CompanyId == id && !s.IsDeleted);
            // These are the two newest rows by ApprovedDate.
            var approvedSummaryLast2 = summary.OrderByDescending(s => s.ApprovedDate).Take(2);
            // Of those two, this takes the later one in the sequence that has a date. When both
            // are dated it is the older approval, which supplies the Prev CSRT limits; when only
            // one is dated it is that one.
            var approvedSummaryLast = approvedSummaryLast2.LastOrDefault(s=>s.ApprovedDate.HasValue);
            Summary summaryData;
            var personnel = _uow.Query<Personnel>().Where(s => s.CompanyId == id).FirstOrDefault();
            var org = _uow.Query<Organization>().Where(s => s.Id == id).FirstOrDefault();
            var safetyCalc = _uow.Query<SafetyCalculation>().Where(s => s.CompanyId == id && s.SafetyApproved== true).OrderByDescending(s=>s.Year).FirstOrDefault();
            var financialCalc = _uow.Query<FinancialCalculation>()
                .Where(s => s.CompanyId == id && s.FinancialApproved == true)
                .OrderByDescending(s => s.FinancialYearEndDate)
                .FirstOrDefault();
            // For a prequalified company the newest row is the current summary. Otherwise it is
            // the first row without an approval date, with no ordering applied. A missing
            // organization takes the else branch.
            if (org?.PreQualification_Status == "Reviewed & Prequalified")
            {
                summaryData = approvedSummaryLast2.FirstOrDefault();
            }
            else
            {
                summaryData = summary.FirstOrDefault(s => !s.ApprovedDate.HasValue);
            }
            
            SummaryDTO summaryDTO = new SummaryDTO
            {
                WorkTypes = personnel?.Work_Types,
                SafetyGradeCalculated = safetyCalc?.CalculatedSafetyGrade,
                SafetyGradeSelected = safetyCalc?.SafetyGradeBySafety,
                FinancialGrade = financialCalc?.FinancialGrade,
                NetCashPercentage = financialCalc?.NetCash,
                QuarterOfAnnualRevenue = financialCalc?.OneFourthAnnualRevenue,
                PPPLoan = financialCalc?.PPPLoan,
                PrevCSRTAggLimit = approvedSummaryLast?.CSRTAggLimit,
                PrevCSRT = approvedSummaryLast?.CSRTSingleLimit,
                SizeOfWork = org?.Fenvovan_Dollar,
                PayDex = financialCalc?.DBPayIndex,
                NetIncome = financialCalc?.NetIncomeBeforeTaxes,
                NetWorth = financialCalc?.TangibleNetWorth,
                SafetyReviewNotes = safetyCalc?.OverallSafetyNotes
            };
            // Underbillings of 50,000 over TotalAssets of 1,000,000 give 50,000 * 100 / 1,000,000
            // = 5. A null in either value makes the result null.
            summaryDTO.Underbilling = ((financialCalc?.Underbillings * overbillingBOC) / financialCalc?.TotalAssets);
            summaryDTO.UnusedLOC = financialCalc?.UnusedLineofCredit;
            // A zero or null line of credit yields null instead of dividing. An unused 30,000 of a
            // 120,000 line gives 25.
            summaryDTO.UnusedLOCPercentage = ((financialCalc?.LineofCredit != 0 && financialCalc?.LineofCredit.HasValue == true) ? ((financialCalc?.UnusedLineofCredit* overbillingBOC) / financialCalc?.LineofCredit) : null);
            summaryDTO.CashOnHand = financialCalc?.CashEquivalents;
            // A stored 500,000 gives 500,000 / 5 = 100,000.
            summaryDTO.WorkCapital = (financialCalc?.FiveXWorkingCaptial / fiveTimes);
            // mapSummaryDto returns an empty SummaryDto for a null summaryData, so the next two
            // assignments always have an object to write to.
            summaryDTO.Summary = mapSummaryDto(summaryData);
            summaryDTO.Summary.GradeChangeNotes = safetyCalc?.ReasonForChangeofSafetyGrade;
            // The financials date comes from the latest approved financial calculation, not from
            // the stored summary.
            summaryDTO.Summary.DateOfSubFinancials = financialCalc?.FinancialYearEndDate;
            return summaryDTO;
        }
        public async Task Delete(int id)
        {
            // Missing and already-deleted rows both lead to NotFoundException, because Get
            // excludes deleted rows.
            var summary = Get().FirstOrDefault(u => u.Id == id);
            if (summary == null)
            {
                throw new NotFoundException("Other details not found");
            }

            if (summary.IsDeleted) return;
            summary.IsDeleted = true;
            await _uow.CommitAsync();
        }
        public IQueryable<Summary> Get() => _uow.Query<Summary>().Where(x => !x.IsDeleted);
        /// <summary>
        /// Here id is a company id, as it is in the Get(int) of the signature processor.
        /// </summary>
        public IQueryable<Summary> Get(int id) => Get().Where(s => s.CompanyId == id);
        public async Task<Summary> Update(int id, SummaryDto model)
        {
            var summary = Get().FirstOrDefault(x => x.Id == id);
            if (summary == null)
            {
                throw new NotFoundException("Summary details not found");
            }
            var finance = _uow.Query<FinancialCalculation>().Where(s => s.CompanyId == model.CompanyId).FirstOrDefault();
            
            // The loaded row has Id > 0, so mapSummary keeps its creation fields and only
            // refreshes the update fields.
            summary = mapSummary(model, summary);
            _uow.Update(summary);
            await _uow.CommitAsync();

            return summary;
        }

        public SummaryDTO GetInterimSummary(int id)
        {
            SummaryDTO summaryDTO = new SummaryDTO();
            // The company's non-deleted interim summary is used if one exists.
            var summaryData = _uow.Query<Summary>().Where(a => !a.IsDeleted).FirstOrDefault(i => i.CompanyId == id && i.Interim);
            if (summaryData == null)
            {
                // Without an interim summary, an approved summary of the company is taken as a
                // template, with no ordering applied. Its Id is set to -1, which mapSummaryDto
                // copies into the DTO; mapSummary treats any Id <= 0 as new. Its limits move to
                // the Prev fields, and the approval date, limits and grades in the copy are
                // cleared so the interim review starts blank.
                summaryData = _uow.Query<Summary>().Where(s => s.CompanyId == id && s.ApprovedDate.HasValue && !s.IsDeleted).FirstOrDefault();
                summaryData.Id = -1;
                summaryDTO.PrevCSRT = summaryData.CSRTSingleLimit;
                summaryDTO.PrevCSRTAggLimit = summaryData.CSRTAggLimit;
                summaryDTO.Summary = mapSummaryDto(summaryData);
                summaryDTO.Summary.ApprovedDate = null;
                summaryDTO.Summary.CSRTSingleLimit = 0;
                summaryDTO.Summary.CSRTAggLimit = 0;
                summaryDTO.Summary.RiskFinancialGrade = null;
                summaryDTO.Summary.RiskFinancialGradeNotes = null;
            }
            else
            {
                var summaryApproved = _uow.Query<Summary>().Where(s => s.CompanyId == id && !s.IsDeleted && s.ApprovedDate.HasValue);
                // The previous limits come from the newest approved interim summary if any exists,
                // otherwise from the newest approved non-interim one.
                var summaryApprovedLast = (summaryApproved.Any(s => s.ApprovedDate.HasValue && s.Interim))?(summaryApproved.OrderByDescending(s => s.ApprovedDate).FirstOrDefault(s => s.ApprovedDate.HasValue && s.Interim)):(summaryApproved.OrderByDescending(s => s.ApprovedDate).FirstOrDefault(s => s.ApprovedDate.HasValue && !s.Interim));
                summaryDTO.PrevCSRT = summaryApprovedLast.CSRTSingleLimit;
                summaryDTO.PrevCSRTAggLimit = summaryApprovedLast.CSRTAggLimit;
                summaryDTO.Summary = mapSummaryDto(summaryData);
            }
            // On FinancialCalculation, Interim is compared with the integer 1, unlike the bool
            // flag on Summary.
            var financialCalc = _uow.Query<FinancialCalculation>()
                .Where(s => s.CompanyId == id && s.Interim == 1 && !s.IsDeleted)
                .OrderByDescending(s => s.FinancialYearEndDate)
                .FirstOrDefault();
            summaryDTO.FinancialGrade = financialCalc.FinancialGrade;
            summaryDTO.Summary.DateOfSubFinancials = financialCalc.FinancialYearEndDate;
            return summaryDTO;
        }

        /// <summary>
        /// Any exception, including finding no matching organization or open review, returns false
        /// instead of propagating.
        /// </summary>
        public bool CancelInterimReview(InterimDTO interimDTO)
        {
            try
            {
                var organization = _uow.Query<Organization>().FirstOrDefault(o => o.Id == interimDTO.CompanyID);
                // An open review matches the organization's company, tax and vendor ids, and is
                // not deleted, not cancelled and has no end date.
                var interimReview = _uow.Query<InterimReview>().FirstOrDefault(s => s.CompanyId == organization.Id && s.TaxId == organization.TaxID && s.VendorId == organization.VendorID && !s.IsDeleted && !s.Cancelled && !s.InterimEndDate.HasValue);
                interimReview.Cancelled = true;
                interimReview.UpdatedDate = System.DateTime.Now;
                interimReview.UpdatedUser = interimDTO.ModifiedBy;
                interimReview.IsDeleted = true;
                // PrevStatus holds the status the organization had before the interim review, and
                // it is restored here.
                organization.PreQualification_Status = interimReview.PrevStatus;
                organization.UpdatedDate = System.DateTime.Now;
                organization.UpdatedUser = interimDTO.ModifiedBy;
                _uow.Update(organization);
                _uow.Update(interimReview);
                // One commit saves the review and organization changes together.
                _uow.Commit();
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
