/*
 * Basic endpoints for Other records: list, read by id, create, update and delete. Each call is
 * passed to the query processor, and entities are mapped to OtherDTO. Writes take form data and
 * carry the ValidateModel filter. There is no upsert logic: Post always creates and Put always
 * updates the route id.
 */
using Fenvovan.Api.Common.Email;
using Fenvovan.Api.Models;
using Fenvovan.Filters;
using Fenvovan.Maps;
using Fenvovan.Queries;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Fenvovan.Controllers
{
    [Route("api/[controller]")]
    [Authorize]
    [ApiController]
    public class OtherController : Controller
    {
        private readonly IOtherQueryProcessor _query;
        private readonly IAutoMapper _mapper;
        public IConfiguration _Configuration { get; }
        public OtherController(IOtherQueryProcessor query, 
            IAutoMapper mapper,
            IConfiguration configuration)
        {
            _query = query;
            _mapper = mapper;
            _Configuration = configuration;
        }

        [HttpGet]
        [QueryableResult]
        public IQueryable<OtherDTO> Get()
        {
            var records = _query.Get();
            return _mapper.Map<Data.Model.Other, OtherDTO>(records);
        }

        [HttpGet("{id}")]
        public IQueryable<OtherDTO> Get(int id)
        {
            // Returns a queryable that is empty when the id does not match, unlike
            // FinancialController, which returns one empty DTO.
            var records = _query.Get(id);
            return _mapper.Map<Data.Model.Other, OtherDTO>(records);
        }
        [HttpPost]
        [ValidateModel]
        public async Task<OtherDTO> Post([FromForm] OtherDTO requestModel)
        {
            // Any Id in the request is not used to find an existing record; the query processor
            // always creates a new one.
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<OtherDTO>(item);
            return model;
        }
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<OtherDTO> Put(int id, [FromForm] OtherDTO requestModel)
        {
            // The route id chooses which record is updated; the Id inside the form body is not
            // checked against it.
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<OtherDTO>(item);
            return model;
        }

        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
