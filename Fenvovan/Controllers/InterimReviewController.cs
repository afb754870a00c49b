/*
 * Exposes InterimReview records over HTTP: each action hands the request to the injected query
 * processor and maps the resulting entities back to InterimDTO. Both reads return a mapped query,
 * since the processor's per-id Get also yields a query, while create and update each map one
 * entity. Delete sends an empty response.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// All actions need an authorized user under the default policy, and ApiController answers
    /// invalid model state with a 400 before the action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class InterimReviewController : Controller
    {
        private readonly Queries.IInterimReviewQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public InterimReviewController(Queries.IInterimReviewQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/InterimReview
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.InterimDTO> Get()
        {
            var record = _query.Get();
            var source = _mapper.Map<Data.Model.InterimReview, Api.Models.InterimDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/InterimReview/5
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.InterimDTO> Get(int id)
        {
            // The id lookup is a query, so the response is a collection that can be empty or hold
            // several rows, never a single object.
            var record = _query.Get(id);
            var source = _mapper.Map<Data.Model.InterimReview, Api.Models.InterimDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/InterimReview
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.InterimDTO> Post([FromBody] Api.Models.InterimDTO requestModel)
        {
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.InterimDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id is passed to Update as the key; any Id in the body travels only inside the
        /// model.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.InterimDTO> Put(int id, [FromBody] Api.Models.InterimDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.InterimDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/InterimReview/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
