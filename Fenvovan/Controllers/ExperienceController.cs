/*
 * Exposes experience records over HTTP to authenticated callers, with list, lookup by id, create,
 * update and delete actions. Reads return queryables of ExperienceDTO, mapped from the entity
 * query the query processor supplies. Writes take the DTO as a JSON body. Create and update also
 * read three configuration values, RiskUserName, RiskUserMail and MBPLink, and pass them to the
 * query processor along with the data.
 */
using AutoMapper.QueryableExtensions;
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class ExperienceController : Controller
    {
        private readonly Queries.IExperienceQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public ExperienceController(Queries.IExperienceQueryProcessor query, Maps.IAutoMapper mapper, IConfiguration configuration)
        {
            _query = query;
            _mapper = mapper;
            this._Configuration = configuration;
        }

        /// <summary>
        /// GET: api/Experience
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.ExperienceDTO> Get()
        {
            var record = _query.Get();
            // The mapped query is returned unexecuted, so records are read only when the response
            // is written.
            var source = _mapper.Map<Data.Model.Experience, Api.Models.ExperienceDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Experience/5
        /// </summary>
        /// <param name="id"></param>        
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.ExperienceDTO> Get(int id)
        {
            // The id lookup is mapped the same way as the full list, so callers get a query of
            // DTOs rather than a single object.
            var record = _query.Get(id);
            var source = _mapper.Map<Data.Model.Experience, Fenvovan.Api.Models.ExperienceDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/Experience
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.ExperienceDTO> Post([FromBody] Api.Models.ExperienceDTO requestModel)
        {
            // Each key must be present. A missing key makes the indexer yield null, and the
            // ToString call then throws before anything is saved.
            var RiskUserName = _Configuration["RiskUserName"].ToString();
            var RiskUserMail = _Configuration["RiskUserMail"].ToString();
            var MBPLink = _Configuration["MBPLink"].ToString();
            // The arguments go in the order name, mail, link, which matches the Update call below.
            var item = await _query.Create(requestModel,RiskUserName, RiskUserMail, MBPLink);           
            var model = _mapper.Map<Api.Models.ExperienceDTO>(item);
            return model;
        }

        /// <summary>
        /// Update reads the same three configuration keys as Post, so both writes share that
        /// precondition.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.ExperienceDTO> Put(int id, [FromBody] Api.Models.ExperienceDTO requestModel)
        {
            var RiskUserName = _Configuration["RiskUserName"].ToString();
            var RiskUserMail = _Configuration["RiskUserMail"].ToString();
            var MBPLink = _Configuration["MBPLink"].ToString();
            var item = await _query.Update(id, requestModel, RiskUserName, RiskUserMail, MBPLink);
            var model = _mapper.Map<Api.Models.ExperienceDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Experience/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            // Deletion returns no body; the awaited task is the only result.
            await _query.Delete(id);
        }

    }
}
