/*
 * Declares the Financial store operations; create and update also take three caller-supplied
 * strings.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The financial section.
    /// </summary>
    public interface IFinancialQueryProcessor
    {
        IQueryable<Financial> Get();
        IQueryable<Financial> Get(int id);
        /// <summary>
        /// RiskUserName, RiskUserMail and MBPLink are positional strings, so a swapped order still
        /// compiles.
        /// </summary>
        Task<Financial> Create(FinancialDTO model, string RiskUserName, string RiskUserMail, string MBPLink);
        Task<Financial> Update(int id, FinancialDTO model, string RiskUserName, string RiskUserMail, string MBPLink);
        Task Delete(int id);
    }
}
