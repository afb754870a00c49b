/*
 * Declares the Reference store operations that ReferenceController calls, with ReferenceDTO in and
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
    /// The references section.
    /// </summary>
    public interface IReferenceQueryProcessor
    {
        IQueryable<Reference> Get();
        /// <summary>
        /// Returns a query that can hold several rows for one id.
        /// </summary>
        IQueryable<Reference> Get(int id);
        Task<Reference> Create(ReferenceDTO item);
        Task<Reference> Update(int id, ReferenceDTO model);
        Task Delete(int id);
    }
}
