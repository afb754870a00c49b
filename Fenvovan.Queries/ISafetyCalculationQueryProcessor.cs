/*
 * Declares SafetyCalculation storage, including a lookup by id, company and year and a per-company
 * read that already returns DTOs.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Yearly safety statements.
    /// </summary>
    public interface ISafetyCalculationQueryProcessor
    {
        IQueryable<SafetyCalculation> Get();
        IQueryable<SafetyCalculation> Get(int id, int companyId, int Year);
        /// <summary>
        /// Callers get DTOs directly, so no mapping step is needed after this call.
        /// </summary>
        IQueryable<SafetyCalculationDTO> GetFinancialStatementByCompanyId(int companyId);
        Task<SafetyCalculation> Create(SafetyCalculationDTO model);
        Task<SafetyCalculation> Update(int id, SafetyCalculationDTO model);
        Task Delete(int id);
    }
}
