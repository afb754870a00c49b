/*
 * Exposes comment records over HTTP to authenticated callers, with list, filtered lookup, create,
 * update and delete actions. Each action hands its work to the injected comments query processor.
 * For list, create and update, the resulting entity or query is converted into the CommentsDTO
 * shape through the injected mapper. The lookup by id is the exception: it returns the stored
 * entities themselves, narrowed by the form page the comments belong to. Create and update bind
 * the DTO from form fields rather than from a JSON body.
 */
using AutoMapper.QueryableExtensions;
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// Every action requires an authenticated user, and the base route is api/Comments, taken from
    /// the class name.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class CommentsController : Controller
    {
        private readonly Queries.ICommentsQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;
        private readonly IWebHostEnvironment _hostingEnvironment;
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        /// <param name="configuration"></param>
        public CommentsController(Queries.ICommentsQueryProcessor query, Maps.IAutoMapper mapper, IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            _query = query;
            _mapper = mapper;
            this._Configuration = configuration;
            this._hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// GET: api/Comments
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]        
        public IQueryable<Api.Models.CommentsDTO> Get()
        {
            // The mapped result is returned as an IQueryable rather than a list, so no records are
            // read until the response enumerates it.
            var record = _query.Get();
            var source = _mapper.Map<Data.Model.Comments, Api.Models.CommentsDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Comments/5
        /// </summary>
        /// <param name="id"></param>
        /// <param name="page"></param>
        /// <param name="formid"></param>
        /// <returns></returns>       
        [HttpGet("{id}/{page}/{formid}")]
        public List<Data.Model.Comments> Get(int id, string page, int formid)
        {
            // The query processor's id lookup supplies the candidate set. The page name then picks
            // which form foreign key must equal formid.
            var record = _query.Get(id);
            // Matching is exact and case-sensitive, so "Safety" falls through to default. For
            // example, page "safety" with formid 7 keeps only rows whose SafetyId is 7.
            switch (page)
            {
                case "organization":
                    return record.Where(a => a.OrganizationId == formid).ToList();
                case "safety":
                    return record.Where(a => a.SafetyId == formid).ToList();
                case "financial":
                    return record.Where(a => a.FinancialId == formid).ToList();
                case "personnel":
                    return record.Where(a => a.PersonnelId == formid).ToList();
                case "experience":
                    return record.Where(a => a.ExperienceId == formid).ToList();
                case "surety":                    
                    return record.Where(a => a.SuretyId == formid).ToList();
                case "signature":                    
                    return record.Where(a => a.SignatureId == formid).ToList();
                // Any unrecognised page returns the whole id lookup unfiltered, and formid is
                // ignored.
                default:
                    return record.ToList();

            }
        }

        /// <summary>
        /// POST: api/Comments
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.CommentsDTO> Post([FromForm] Api.Models.CommentsDTO requestModel)
        {
            // Create receives the DTO itself, and the entity it returns is mapped back into a DTO
            // for the response.
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.CommentsDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id chooses the record to change, and the new values come from form fields.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.CommentsDTO> Put(int id, [FromForm] Api.Models.CommentsDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.CommentsDTO>(item);
            return model;
        }
        /// <summary>
        /// DELETE: api/Comments/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            // Nothing is returned; the request ends once the awaited delete completes.
            await _query.Delete(id);
        }
    }
}
