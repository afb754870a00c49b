using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Risk review summaries, their read models and the cancel of an interim review.
    /// </summary>
    public interface ISummaryQueryProcessor
    {
        IQueryable<Summary> Get(int id);
        SummaryDTO GetSummaryDTOs(int id);
        SummaryDTO GetInterimSummary(int id);
        Task<Summary> Create(SummaryDto model);
        Task<Summary> Update(int id, SummaryDto model);
        Task Delete(int id);
        bool CancelInterimReview(InterimDTO interimDTO);
    }
}
