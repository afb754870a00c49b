/*
 * Declares the Other store operations: list, per-id query, create and update from an OtherDTO, and
 * delete.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The other section.
    /// </summary>
    public interface IOtherQueryProcessor
    {
        IQueryable<Other> Get();
        /// <summary>
        /// Returns a query, not one row.
        /// </summary>
        IQueryable<Other> Get(int id);
        Task<Other> Create(OtherDTO model);
        Task<Other> Update(int id, OtherDTO model);
        Task Delete(int id);
    }
}
