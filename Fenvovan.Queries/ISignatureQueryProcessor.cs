/*
 * Declares the Signature store operations: list, per-id query, create and update from a
 * SignatureDTO, and delete.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The signature section.
    /// </summary>
    public interface ISignatureQueryProcessor
    {
        IQueryable<Signature> Get();
        /// <summary>
        /// Returns a query rather than one row.
        /// </summary>
        IQueryable<Signature> Get(int id);
        Task<Signature> Create(SignatureDTO model);
        Task<Signature> Update(int id, SignatureDTO model);
        Task Delete(int id);
    }
}
