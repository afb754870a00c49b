/*
 * Exposes Project records over HTTP: each action passes the request to the injected query
 * processor and maps the Project entities it returns to ProjectDTO. The list read returns a mapped
 * query, while the per-id read, create and update each map a single entity. Delete forwards the id
 * and sends an empty response.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// All actions require an authorized user, and ApiController answers invalid model state with a
    /// 400 before the action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class ProjectController : Controller
    {
        private readonly Queries.IProjectQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public ProjectController(Queries.IProjectQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/Project
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.ProjectDTO> Get()
        {
            var record = _query.Get();
            // The two-type Map overload keeps the result an IQueryable.
            var source = _mapper.Map<Data.Model.Project, Api.Models.ProjectDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Project/5
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public Api.Models.ProjectDTO Get(int id)
        {
            // The processor returns one Project here, so the single-object Map overload is used
            // instead of the query overload.
            var record = _query.Get(id);
            var model = _mapper.Map<Api.Models.ProjectDTO>(record);
            return model;
        }

        /// <summary>
        /// POST: api/Project
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.ProjectDTO> Post([FromBody] Api.Models.ProjectDTO requestModel)
        {
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.ProjectDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id, not any Id in the body, is the key passed to Update.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.ProjectDTO> Put(int id, [FromBody] Api.Models.ProjectDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.ProjectDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Project/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
