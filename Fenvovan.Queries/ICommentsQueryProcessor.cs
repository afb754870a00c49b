using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Comments and their attachments, per company and section.
    /// </summary>
    public interface ICommentsQueryProcessor
    {
        IQueryable<Comments> Get();
        IQueryable<Comments> Get(int id);
        Task<Comments> Create(CommentsDTO model);
        Task<Comments> Update(int id, CommentsDTO model);
        Task Delete(int id);
    }
}
