/*
 * Declares FinancialCalculation storage plus a synchronous executeSp call, a per-company statement
 * read that returns DTOs directly, and an asynchronous interim update that returns a bool.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Financial statements, their grade calculation and the end of an interim review.
    /// </summary>
    public interface IFinancialCalculationQueryProcessor
    {
        IQueryable<FinancialCalculation> Get();
        IQueryable<FinancialCalculation> Get(int id, int companyId, int Year);
        Task<FinancialCalculation> Create(FinancialCalculationDTO model);
        Task<FinancialCalculation> Update(int id, FinancialCalculationDTO model);
        Task Delete(int id);
        void executeSp(FinanceCalculate financeCalculate, bool isInterim = false);
        /// <summary>
        /// The interim flag is an int here, defaulting to 0, but it is a bool on executeSp.
        /// </summary>
        IQueryable<FinancialCalculationDTO> GetFinancialStatementByCompanyId(int companyId, int isInterim = 0);
        Task<bool> InterimUpdate(int companyID);
    }
}
