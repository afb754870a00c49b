/*
 * Declares the Personnel store operations that PersonnelController calls, with DTOs in and
 * entities out.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The personnel section.
    /// </summary>
    public interface IPersonnelQueryProcessor
    {
        IQueryable<Personnel> Get();
        /// <summary>
        /// Returns a query that can hold several rows for one id.
        /// </summary>
        IQueryable<Personnel> Get(int id);
        Task<Personnel> Create(PersonnelDTO model);
        Task<Personnel> Update(int id, PersonnelDTO model);
        Task Delete(int id);
    }
}
