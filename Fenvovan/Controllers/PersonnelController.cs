/*
 * Exposes Personnel records over HTTP by forwarding each call to the injected query processor and
 * mapping the entities it returns to PersonnelDTO. Create and update bind their DTO from form
 * fields rather than a JSON body, while both reads return mapped queries. Delete forwards the id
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
    /// Every action needs an authorized user, and ApiController rejects invalid model state with a
    /// 400 before the action runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class PersonnelController : Controller
    {
        private readonly Queries.IPersonnelQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public PersonnelController(Queries.IPersonnelQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/Personnel
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.PersonnelDTO> Get()
        {
            var record = _query.Get();
            var source = _mapper.Map<Data.Model.Personnel, Api.Models.PersonnelDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Personnel/5 (the id is the company id)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.PersonnelDTO> Get(int id)
        {
            // One id can match several Personnel rows, so the response is a list that may be
            // empty.
            var record = _query.Get(id);
            var source = _mapper.Map<Data.Model.Personnel, Api.Models.PersonnelDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/Personnel
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.PersonnelDTO> Post([FromForm] Api.Models.PersonnelDTO requestModel)
        {
            // The DTO is bound from form fields, so its values must arrive as form data rather
            // than as a JSON body.
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.PersonnelDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id is the key given to Update; the form's own fields reach it only inside the
        /// model.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.PersonnelDTO> Put(int id, [FromForm] Api.Models.PersonnelDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.PersonnelDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Personnel/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
