/*
 * Provides read, write and delete endpoints for financial records and maps entities to
 * FinancialDTO. Both write endpoints read form data and read three configuration values,
 * RiskUserName, RiskUserMail and MBPLink. They pass these values to the query processor's Create
 * or Update together with the request. Post creates or updates: an Id of 0, or an Id with no
 * matching record, leads to Create. Put always calls Update with the route id.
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
    public class FinancialController : Controller
    {
        private readonly IFinancialQueryProcessor _query;
        private readonly IAutoMapper _mapper;
        public IConfiguration _Configuration { get; }
        private readonly IWebHostEnvironment _hostingEnvironment;
        public FinancialController(IFinancialQueryProcessor query, 
            IAutoMapper mapper,
            IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            _query = query;
            _mapper = mapper;
            _Configuration = configuration;
            _hostingEnvironment = hostingEnvironment;
        }

        [HttpGet]
        [QueryableResult]
        public IQueryable<FinancialDTO> Get()
        {
            var records = _query.Get();
            return _mapper.Map<Data.Model.Financial, FinancialDTO>(records);
        }

        [HttpGet("{id}")]
        public IQueryable<FinancialDTO> Get(int id)
        {
            // Only the first match is used.
            var record = _query.Get(id).FirstOrDefault();
            FinancialDTO model = new FinancialDTO();
            if (record != null) _mapper.Map(record, model);
            // Always returns exactly one element. When no record matches, that element is a new,
            // unfilled FinancialDTO rather than an empty result.
            return new FinancialDTO[] { model }.AsQueryable();
        }

        [HttpPost]
        [ValidateModel]
        public async Task<FinancialDTO> Post([FromForm] FinancialDTO requestModel)
        {
           // These keys must all be set, because the configuration indexer returns null for a
           // missing key and calling ToString on null throws.
           string RiskUserName = _Configuration["RiskUserName"].ToString();
           string RiskUserMail = _Configuration["RiskUserMail"].ToString();
           string MBPLink= _Configuration["MBPLink"].ToString();
            // A nonzero Id is looked up across all records from Get(); an Id of 0 skips the
            // lookup.
            var item = requestModel.Id != 0 ? _query.Get().FirstOrDefault(x => x.Id == requestModel.Id) : null;
            if (item == null)
            {
                item = await _query.Create(requestModel, RiskUserName, RiskUserMail, MBPLink);
            }
            else
            {
                item = await _query.Update(requestModel.Id, requestModel,RiskUserName,RiskUserMail, MBPLink);
            }
            var model = _mapper.Map<FinancialDTO>(item);
            return model;
        }

        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<FinancialDTO> Put(int id, [FromForm] FinancialDTO requestModel)
        {
            string RiskUserName = _Configuration["RiskUserName"].ToString();
            string RiskUserMail = _Configuration["RiskUserMail"].ToString();
            string MBPLink = _Configuration["MBPLink"].ToString();
            // There is no existence check here, unlike Post; the route id is passed straight to
            // Update.
            var item = await _query.Update(id, requestModel, RiskUserName, RiskUserMail, MBPLink);
            var model = _mapper.Map<FinancialDTO>(item);
            return model;
        }

        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
