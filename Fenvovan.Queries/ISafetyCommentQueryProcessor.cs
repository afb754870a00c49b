/*
 * Declares the SafetyComment store operations that SafetyCommentController calls, with
 * SafetyCommentDTO in and entities out.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Reviewer comments on the safety answers.
    /// </summary>
    public interface ISafetyCommentQueryProcessor
    {
        IQueryable<SafetyComment> Get();
        /// <summary>
        /// Returns a query, so one id can yield zero or many comments.
        /// </summary>
        IQueryable<SafetyComment> Get(int id);
        Task<SafetyComment> Create(SafetyCommentDTO model);
        Task<SafetyComment> Update(int id, SafetyCommentDTO model);
        Task Delete(int id);
    }
}
