/*
 * Declares the Company store operations that CompanyController calls, taking CompanyDTO input and
 * returning entities.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Companies that signed up.
    /// </summary>
    public interface ICompanyQueryProcessor
    {
        IQueryable<Company> Get();
        /// <summary>
        /// Returns one entity rather than a query, unlike most Get(int) overloads in these
        /// interfaces.
        /// </summary>
        Company Get(int id);
        Task<Company> Create(CompanyDTO model);
        Task<Company> Update(int id, CompanyDTO model);
        Task Delete(int id);
    }
}
