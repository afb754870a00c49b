using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class SummaryController : Controller
    {
        private readonly Queries.ISummaryQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public SummaryController(Queries.ISummaryQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/Summary/5 (the company's summary with the figures of its approved statements)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public SummaryDTO Get(int id)
        {
            return _query.GetSummaryDTOs(id);
        }

        /// <summary>
        /// GET: api/Summary/interim/5
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("interim/{id}")]
        public SummaryDTO GetInterim(int id)
        {
            return _query.GetInterimSummary(id);
        }

        /// <summary>
        /// POST: api/Summary
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<SummaryDto> Post([FromBody] SummaryDto requestModel)
        {
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<SummaryDto>(item);
            return model;
        }

        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<SummaryDto> Put(int id, [FromBody] SummaryDto requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<SummaryDto>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Summary/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }

        /// <summary>
        /// POST: api/Summary/cancelinterim (puts the company back to its status before the interim review)
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("cancelinterim")]
        [ValidateModel]
        public ActionResult CancelInterimReview([FromBody] Api.Models.InterimDTO requestModel)
        {
            var item = _query.CancelInterimReview(requestModel);
            return Ok(item);
        }
    }
}
