/*
 * Exposes Safety records over HTTP, forwarding each request to the injected query processor and
 * mapping the entities back to SafetyDTO. Create and update first read five settings from
 * configuration and pass them, with the form-bound DTO, to the processor. Reads return mapped
 * queries, and Delete forwards only the id.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// Every action requires an authorized user, and ApiController answers invalid model state with
    /// a 400 before the action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class SafetyController : Controller
    {
        private readonly Queries.ISafetyQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;
        /// <summary>
        /// Holds the injected configuration that Post and Put read on each call; it is a public
        /// property, unlike the private fields above.
        /// </summary>
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        /// <param name="configuration"></param>
        public SafetyController(Queries.ISafetyQueryProcessor query, Maps.IAutoMapper mapper, IConfiguration configuration)
        {
            _query = query;
            _mapper = mapper;
            this._Configuration = configuration;
        }

        /// <summary>
        /// GET: api/Safety
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.SafetyDTO> Get()
        {
            var record = _query.Get();
            var source = _mapper.Map<Data.Model.Safety, Api.Models.SafetyDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Safety/5 (the id is the company id)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.SafetyDTO> Get(int id)
        {
            // One id can match several Safety rows, so the response is a list that may be empty.
            var record = _query.Get(id);
            var source = _mapper.Map<Data.Model.Safety, Api.Models.SafetyDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/Safety
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.SafetyDTO> Post([FromForm] Api.Models.SafetyDTO requestModel)
        {
            // The settings are read per request, not cached in the constructor; a missing key
            // makes the indexer return null, and ToString on that null throws
            // NullReferenceException before Create runs.
            var SafetyUserName = _Configuration["SafetyUserName"].ToString();
            var SafetyUserMail = _Configuration["SafetyUserMail"].ToString();
            var RiskUserName = _Configuration["RiskUserName"].ToString();
            var RiskUserMail = _Configuration["RiskUserMail"].ToString();
            var MBPLink = _Configuration["MBPLink"].ToString();
            // The five strings are positional and all of one type, so their order must match the
            // processor signature or the values are silently swapped.
            var item = await _query.Create(requestModel, SafetyUserName, SafetyUserMail, RiskUserName, RiskUserMail, MBPLink);
            var model = _mapper.Map<Api.Models.SafetyDTO>(item);
            return model;
        }

        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.SafetyDTO> Put(int id, [FromForm] Api.Models.SafetyDTO requestModel)
        {
            var SafetyUserName = _Configuration["SafetyUserName"].ToString();
            var SafetyUserMail = _Configuration["SafetyUserMail"].ToString();
            var RiskUserName = _Configuration["RiskUserName"].ToString();
            var RiskUserMail = _Configuration["RiskUserMail"].ToString();
            var MBPLink = _Configuration["MBPLink"].ToString();
            // Uses the same argument order as Post, with the route id as the key passed to Update.
            var item = await _query.Update(id, requestModel, SafetyUserName, SafetyUserMail, RiskUserName, RiskUserMail, MBPLink);
            var model = _mapper.Map<Api.Models.SafetyDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Safety/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
