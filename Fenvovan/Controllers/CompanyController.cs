/*
 * Exposes Company records over HTTP by passing each request to the injected query processor and
 * mapping the entities it returns to CompanyDTO. The list read maps a whole query and returns it
 * still as an IQueryable, while the single read, create and update each map one entity. Delete
 * gets nothing back from the processor and so sends an empty response.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// Every action here requires an authorized user; the route token becomes api/Company, and
    /// ApiController turns invalid model state into a 400 before an action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class CompanyController : Controller
    {
        private readonly Queries.ICompanyQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public CompanyController(Queries.ICompanyQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/Company
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.CompanyDTO> Get()
        {
            var record = _query.Get();
            // The two-type overload maps a whole query, so the action can return an IQueryable
            // instead of a list.
            var source = _mapper.Map<Data.Model.Company, Api.Models.CompanyDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Company/5
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public Api.Models.CompanyDTO Get(int id)
        {
            var record = _query.Get(id);
            var model = _mapper.Map<Api.Models.CompanyDTO>(record);
            return model;
        }

        /// <summary>
        /// POST: api/Company
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.CompanyDTO> Post([FromBody] Api.Models.CompanyDTO requestModel)
        {
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.CompanyDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id, not any Id inside the body, is what Update receives as the key.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.CompanyDTO> Put(int id, [FromBody] Api.Models.CompanyDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.CompanyDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Company/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
