/*
 * Declares the InterimReview store operations, taking InterimDTO input and returning entities that
 * InterimReviewController maps back to InterimDTO.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Interim reviews of prequalified companies.
    /// </summary>
    public interface IInterimReviewQueryProcessor
    {
        IQueryable<InterimReview> Get();
        /// <summary>
        /// Returns a query, so one id can yield zero or many rows.
        /// </summary>
        IQueryable<InterimReview> Get(int id);
        Task<InterimReview> Create(Api.Models.InterimDTO model);
        Task<InterimReview> Update(int id, Api.Models.InterimDTO model);
        Task Delete(int id);
    }
}
