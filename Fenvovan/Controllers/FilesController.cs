/*
 * Exposes file records over HTTP to authenticated callers, with list, lookup, create, update and
 * delete actions. Each follows the same path as the other record controllers: the query processor
 * first, then the mapper into FilesDTO. The lookup narrows by both the route id and a screen type.
 * Create and update bind the DTO from form fields.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using AutoMapper.QueryableExtensions;
using Fenvovan.Filters;
using Microsoft.Extensions.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class FilesController
    {
        private readonly Queries.IFilesQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public FilesController(Queries.IFilesQueryProcessor query, Maps.IAutoMapper mapper, IConfiguration configuration)
        {
            _query = query;
            _mapper = mapper;
            this._Configuration = configuration;
        }

        /// <summary>
        /// GET: api/Files
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.FilesDTO> Get()
        {
            var record = _query.Get();
            // The result is mapped as a query, so nothing is read until the response enumerates
            // it.
            var source = _mapper.Map<Data.Model.Files, Api.Models.FilesDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Files/5
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Screen_Type"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.FilesDTO> Get(int id, string Screen_Type)
        {
            // Screen_Type is not in the route template, so it binds from the query string, as in
            // api/Files/5?Screen_Type=x. Both values go to the processor together.
            var record = _query.Get(id, Screen_Type);
            var source = _mapper.Map<Data.Model.Files, Api.Models.FilesDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/Files
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.FilesDTO> Post([FromForm] Api.Models.FilesDTO requestModel)
        {
            // Form binding lets the request arrive as form or multipart fields. The created entity
            // is mapped back into a DTO for the response.
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.FilesDTO>(item);
            return model;
        }

        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.FilesDTO> Put(int id, [FromForm] Api.Models.FilesDTO requestModel)
        {
            // The route id chooses the record to change, and the form supplies its new values.
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.FilesDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Files/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
