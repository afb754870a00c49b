/*
 * Declares the Project store operations that ProjectController calls, with ProjectDTO in and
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
    /// Projects that bids are taken for.
    /// </summary>
    public interface IProjectQueryProcessor
    {
        IQueryable<Project> Get();
        /// <summary>
        /// Returns one entity rather than a query.
        /// </summary>
        Project Get(int id);
        Task<Project> Create(ProjectDTO model);
        Task<Project> Update(int id, ProjectDTO model);
        Task Delete(int id);
    }
}
