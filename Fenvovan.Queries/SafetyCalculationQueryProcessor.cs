/*
 * Stores yearly safety figures for a company and starts the database grade calculations. A single
 * DTO carries values for the submitted year and the three years before it: EMR, EMR1 and EMR2 go
 * to years Y, Y-1 and Y-2, and TRIR, TRIR1 and TRIR2 go to years Y-1, Y-2 and Y-3. The submitted
 * year's own TRIR is always stored as 0. Create adds rows for earlier years that are missing,
 * Update only changes earlier-year rows that already exist, and mapDtoEntity is the shared field
 * copy for both.
 */
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Models;
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    public class SafetyCalculationQueryProcessor : ISafetyCalculationQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IOrganizationQueryProcessor _query;
        /// <summary>
        /// Fails fast on any missing dependency, so later methods can use the fields without null
        /// checks.
        /// </summary>
        public SafetyCalculationQueryProcessor(IUnitOfWork uow, IHttpContextAccessor httpContextAccessor, IHostingEnvironment hostingEnvironment, IOrganizationQueryProcessor query)
        {
            if (uow == null) throw new ArgumentNullException("uow");
            if (query == null) throw new ArgumentNullException("query");
            if (hostingEnvironment == null) throw new ArgumentNullException("hostingEnvironment");
            if (httpContextAccessor == null) throw new ArgumentNullException("httpContextAccessor");
            _uow = uow;
            _query = query;
            _hostingEnvironment = hostingEnvironment;
            _httpContextAccessor = httpContextAccessor;
        }
       

        /// <summary>
        /// Builds the row for model.Year and adds backfill rows for Y-1..Y-3 when none exist for
        /// the company, then saves them all in a single commit.
        /// </summary>
        public async Task<SafetyCalculation> Create(SafetyCalculationDTO model)
        {
             
            SafetyCalculation safetyCal = new SafetyCalculation();
            safetyCal.CreatedDate = DateTime.Now;
            safetyCal.UpdatedDate = DateTime.Now;
            safetyCal.CreateUser = model.CreatedBy;
            safetyCal.UpdatedUser = model.UpdatedBy;
            safetyCal = mapDtoEntity(model, safetyCal);
            // mapDtoEntity copied model.TRIR onto this row, but that value belongs to year Y-1, so
            // it is reset here.
            safetyCal.TRIR = 0;
            _uow.Add(safetyCal);
            // Example: with Year 2023 this looks for a 2022 row; if there is none, one is created
            // with EMR1 and TRIR and blank officer, program, policy and user fields.
            var yearOne = _uow.Query<SafetyCalculation>().FirstOrDefault(a => a.CompanyId == model.CompanyId && a.Year == model.Year - 1);
            if (yearOne == null)
            {
                var safetyOneCal = new SafetyCalculation();
                safetyOneCal = mapDtoEntity(model, safetyOneCal);
                safetyOneCal.SafetyOfficer = "";
                safetyOneCal.SafetyProgram = "";
                safetyOneCal.DrugAlcoholPolicy = "";
                safetyOneCal.EMR = model.EMR1;
                safetyOneCal.TRIR = model.TRIR;
                safetyOneCal.Year = model.Year - 1;
                safetyOneCal.CreatedDate = DateTime.Now;
                safetyOneCal.UpdatedDate = DateTime.Now;
                safetyOneCal.UpdatedUser = "";
                safetyOneCal.CreateUser = "";
                _uow.Add(safetyOneCal);
            }
            // Year Y-2 takes EMR2 and TRIR1.
            var yearTwo = _uow.Query<SafetyCalculation>().FirstOrDefault(a => a.CompanyId == model.CompanyId && a.Year == model.Year - 2);
            if (yearTwo == null)
            {
                var safetyTwoCal = new SafetyCalculation();
                safetyTwoCal = mapDtoEntity(model, safetyTwoCal);
                safetyTwoCal.SafetyOfficer = "";
                safetyTwoCal.SafetyProgram = "";
                safetyTwoCal.DrugAlcoholPolicy = "";
                safetyTwoCal.Year = model.Year - 2;
                safetyTwoCal.EMR = model.EMR2;
                safetyTwoCal.TRIR = model.TRIR1;
                safetyTwoCal.CreatedDate = DateTime.Now;
                safetyTwoCal.UpdatedDate = DateTime.Now;
                safetyTwoCal.UpdatedUser = "";
                safetyTwoCal.CreateUser = "";
                _uow.Add(safetyTwoCal);
            }
            // Year Y-3 has no EMR input, so its EMR is 0 and only TRIR2 is stored.
            var yearThree = _uow.Query<SafetyCalculation>().FirstOrDefault(a => a.CompanyId == model.CompanyId && a.Year == model.Year - 3);
            if (yearThree == null)
            {
                var safetyThreeCal = new SafetyCalculation();
                safetyThreeCal = mapDtoEntity(model, safetyThreeCal);
                safetyThreeCal.SafetyOfficer = "";
                safetyThreeCal.SafetyProgram = "";
                safetyThreeCal.DrugAlcoholPolicy = "";
                safetyThreeCal.Year = model.Year - 3;
                safetyThreeCal.EMR = 0;
                safetyThreeCal.TRIR = model.TRIR2;
                safetyThreeCal.CreatedDate = DateTime.Now;
                safetyThreeCal.UpdatedDate = DateTime.Now;
                safetyThreeCal.UpdatedUser = "";
                safetyThreeCal.CreateUser = "";
                _uow.Add(safetyThreeCal);
            }

         


            // The main row and any backfill rows are saved together in this one call.
            await _uow.CommitAsync();

            return safetyCal;
        }
        /// <summary>
        /// Get() does not filter on IsDeleted, so an already-deleted row is found and the method
        /// returns without error instead of throwing.
        /// </summary>
        public async Task Delete(int id)
        {
            var safetyCal = Get().FirstOrDefault(u => u.Id == id);
            if (safetyCal == null)
            {
                throw new NotFoundException("Financial calculation details not found");
            }

            if (safetyCal.IsDeleted) return;
            safetyCal.IsDeleted = true;
            await _uow.CommitAsync();
        }

        public IQueryable<SafetyCalculation> Get()
        {
            return _uow.Query<SafetyCalculation>();
        }
      
        /// <summary>
        /// The id here is a company id, and the results include soft-deleted rows.
        /// </summary>
        public IQueryable<SafetyCalculation> Get(int id)
        {
            return _uow.Query<SafetyCalculation>().Where(s => s.CompanyId == id);
        }
        public IQueryable<SafetyCalculation> Get(int id, int companyId, int Year)
        {
            return _uow.Query<SafetyCalculation>().Where(s => s.Id == id );
        }

        /// <summary>
        /// Only an exact, case-sensitive "safety" picks the safety-grade procedure; any other Type,
        /// null included, runs the financial-grade one with the same arguments.
        /// </summary>
        public void executeSp(FinanceCalculate financeCalculate)
        {
            if(financeCalculate.Type == "safety")
            {
                _uow.calculate_SafetyGrades(financeCalculate.Taxid,financeCalculate.VendorId,financeCalculate.FinanceDate);
            }
            else
            {
                _uow.calculate_FinancialGrades(financeCalculate.Taxid, financeCalculate.VendorId, financeCalculate.FinanceDate);
            }
            
        }
        /// <summary>
        /// Overwrites the year-Y row, then moves the earlier-year values onto the Y-1..Y-3 rows.
        /// Each earlier row is saved in its own commit, and a missing year is skipped, not created.
        /// </summary>
        public async Task<SafetyCalculation> Update(int id, SafetyCalculationDTO model)
        {

            var safetyCal = Get().FirstOrDefault(u => u.Id == id);
            if (safetyCal == null)
            {
                throw new NotFoundException("Financial calculation details not found");
            }
            safetyCal = mapDtoEntity(model, safetyCal);
            // As in Create, the submitted year's TRIR is zeroed, because model.TRIR is written to
            // year Y-1 below.
            safetyCal.TRIR = 0;

            _uow.Update(safetyCal);

            await _uow.CommitAsync();

            // The lookup uses the CompanyId just mapped from the model. With Year 2023, a 2022 row
            // gets EMR1 and TRIR, and a 2021 row gets EMR2 and TRIR1.
            var secondyear = Get().FirstOrDefault(a => a.CompanyId == safetyCal.CompanyId && a.Year == model.Year - 1);
            if (secondyear != null)
            {
                secondyear.EMR = model.EMR1;
                secondyear.TRIR = model.TRIR;
                secondyear.UpdatedDate = DateTime.Now;
               secondyear.UpdatedUser = model.UpdatedBy;
                _uow.Update(secondyear);
                await _uow.CommitAsync();
            }
            var thirdyear = Get().FirstOrDefault(a => a.CompanyId == safetyCal.CompanyId && a.Year == model.Year - 2);
            if (thirdyear != null)
            {
                thirdyear.EMR = model.EMR2;
                thirdyear.TRIR = model.TRIR1;
                thirdyear.UpdatedDate = DateTime.Now;
                thirdyear.UpdatedUser = model.UpdatedBy;
                _uow.Update(thirdyear);
                await _uow.CommitAsync();
            }

            // Year Y-3 only gets TRIR2; its EMR is left unchanged.
            var fourthyear = Get().FirstOrDefault(a => a.CompanyId == safetyCal.CompanyId && a.Year == model.Year - 3);
            if (fourthyear != null)
            {
                fourthyear.TRIR = model.TRIR2;
                fourthyear.UpdatedDate = DateTime.Now;
                fourthyear.UpdatedUser = model.UpdatedBy;
                _uow.Update(fourthyear);
                await _uow.CommitAsync();
            }
            return safetyCal;
        }

        /// <summary>
        /// Projects a company's rows into DTOs inside the deferred query, newest year first, with
        /// no IsDeleted filter.
        /// </summary>
        public IQueryable<SafetyCalculationDTO> GetFinancialStatementByCompanyId(int companyId)
        {

            var calculations = _uow.Query<SafetyCalculation>().Where(s => s.CompanyId == companyId);
            var statements = (from model in calculations
                                 select new SafetyCalculationDTO
                                 {
                                     Id = model.Id,
                                     AdditionalAttachments = model.AdditionalAttachments,
                                     CalculatedSafetyGrade = model.CalculatedSafetyGrade,
                                     CompanyId = model.CompanyId,
                                     DrugAlcoholPolicy = model.DrugAlcoholPolicy,
                                     DrugAlcoholPolicyScore = model.DrugAlcoholPolicyScore,
                                     EMR = model.EMR,
                                     EMRScore = model.EMRScore,
                                     OverallSafetyNotes = model.OverallSafetyNotes,
                                     ReasonForChangeofSafetyGrade = model.ReasonForChangeofSafetyGrade,
                                     SafetyGradeBySafety = model.SafetyGradeBySafety,
                                     SafetyOfficer = model.SafetyOfficer,
                                     SafetyOfficerScore = model.SafetyOfficerScore,
                                     SafetyProgram = model.SafetyProgram,
                                     SafetyProgramScore = model.SafetyProgramScore,
                                     TaxId = model.TaxId,
                                     TRIR = model.TRIR,
                                     TRIRScore = model.TRIRScore,
                                     VendorId = model.VendorId,
                                     Year = model.Year
                                 }).OrderByDescending(s => s.Year);

            return statements;
        }
      
        /// <summary>
        /// Copies the DTO fields that both Create and Update share onto the entity and stamps
        /// UpdatedDate. It never sets Id, CreatedDate or CreateUser, so existing values are kept on
        /// update.
        /// </summary>
        private SafetyCalculation mapDtoEntity(SafetyCalculationDTO model, SafetyCalculation safety)
        {
            safety.AdditionalAttachments = model.AdditionalAttachments;
            safety.CompanyId = model.CompanyId;
            safety.DrugAlcoholPolicy = model.DrugAlcoholPolicy;
            safety.EMR = model.EMR;
            safety.OverallSafetyNotes = model.OverallSafetyNotes;
            safety.ReasonForChangeofSafetyGrade = model.ReasonForChangeofSafetyGrade;
            safety.SafetyGradeBySafety = model.SafetyGradeBySafety;
            safety.SafetyOfficer = model.SafetyOfficer;
            safety.SafetyProgram = model.SafetyProgram;
            safety.TaxId = model.TaxId;
            safety.TRIR = model.TRIR;
            safety.VendorId = model.VendorId;
            safety.Year = model.Year;
            safety.UpdatedDate = DateTime.Now;
           safety.UpdatedUser = model.UpdatedBy;
            return safety;
        }
    }
}
