/*
 * Exposes SafetyComment records over HTTP: each action passes the request to the injected query
 * processor and maps the entities it returns to SafetyCommentDTO. Both reads return mapped
 * queries, since the per-id lookup yields a query, while create and update each map a single
 * entity. Delete forwards the id and sends an empty response.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// All actions need an authorized user, and ApiController answers invalid model state with a
    /// 400 before the action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class SafetyCommentController : Controller
    {
        private readonly Queries.ISafetyCommentQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public SafetyCommentController(Queries.ISafetyCommentQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/SafetyComment
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.SafetyCommentDTO> Get()
        {
            var record = _query.Get();
            // The two-type Map overload keeps the result an IQueryable, so the list goes out as a
            // query rather than a materialized list.
            var source = _mapper.Map<Data.Model.SafetyComment, Api.Models.SafetyCommentDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/SafetyComment/5 (the id is the company id)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.SafetyCommentDTO> Get(int id)
        {
            // One id can match several comments, so the response is a list that may be empty.
            var record = _query.Get(id);
            var source = _mapper.Map<Data.Model.SafetyComment, Api.Models.SafetyCommentDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/SafetyComment
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.SafetyCommentDTO> Post([FromBody] Api.Models.SafetyCommentDTO requestModel)
        {
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.SafetyCommentDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id is the key passed to Update; any Id in the body reaches it only inside the
        /// model.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.SafetyCommentDTO> Put(int id, [FromBody] Api.Models.SafetyCommentDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.SafetyCommentDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/SafetyComment/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
