/*
 * Declares the Experience store operations: list, per-id query, and create, update and delete.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The relevant experience section.
    /// </summary>
    public interface IExperienceQueryProcessor
    {
        IQueryable<Experience> Get();
        IQueryable<Experience> Get(int id);
        /// <summary>
        /// The three trailing arguments are all plain strings, so passing them in a swapped order
        /// still compiles.
        /// </summary>
        Task<Experience> Create(ExperienceDTO model, string RiskUserName, string RiskUserMail, string MBPLink);
        Task<Experience> Update(int id, ExperienceDTO model, string RiskUserName, string RiskUserMail, string MBPLink);
        Task Delete(int id);
    }
}
