/*
 * Exposes Reference records over HTTP by forwarding each request to the injected query processor
 * and mapping the returned entities to ReferenceDTO. Both reads return mapped queries, because the
 * per-id lookup yields a query too, while create and update each map one entity. Delete forwards
 * the id and sends an empty response.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// Every action needs an authorized user, and ApiController turns invalid model state into a
    /// 400 before the action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class ReferenceController : Controller
    {
        private readonly Queries.IReferenceQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public ReferenceController(Queries.IReferenceQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/Reference
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.ReferenceDTO> Get()
        {
            var record = _query.Get();
            var source = _mapper.Map<Data.Model.Reference, Api.Models.ReferenceDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Reference/5 (the id is the company id)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.ReferenceDTO> Get(int id)
        {
            // One id can match several References, so the response is a list that may be empty.
            var record = _query.Get(id);
            var source = _mapper.Map<Data.Model.Reference, Api.Models.ReferenceDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/Reference
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.ReferenceDTO> Post([FromBody] Api.Models.ReferenceDTO requestModel)
        {
            // The body is bound from JSON via FromBody, unlike the form binding used by
            // PersonnelController.
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.ReferenceDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id is the key given to Update; any Id in the body reaches it only within the
        /// model.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.ReferenceDTO> Put(int id, [FromBody] Api.Models.ReferenceDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.ReferenceDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Reference/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
