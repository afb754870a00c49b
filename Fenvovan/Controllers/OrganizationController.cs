/*
 * Provides endpoints for organizations, their status and risk records. Reads are mapped either to
 * OrganizationDTO1, for lists and status views, or to OrganizationDTO, for single-organization
 * views. Writes take form data. UpdateStatus also reads nine configuration values, for safety,
 * risk and operation contacts and a link, and passes them to the query processor together with the
 * request. Routes are told apart by fixed segments such as GetRecords or GetStatus, or by segment
 * count, so "{id}" and "{vendorid}/{taxid}" do not clash.
 */
using Fenvovan.Api.Common.Email;
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using Fenvovan.Filters;
using Fenvovan.Maps;
using Fenvovan.Queries;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Generic;

namespace Fenvovan.Controllers
{
    [Route("api/[controller]")]
    [Authorize]
    [ApiController]
    public class OrganizationController : Controller
    {
        private readonly IOrganizationQueryProcessor _query;
        private readonly IAutoMapper _mapper;
        public IConfiguration _Configuration { get; }
        public OrganizationController(IOrganizationQueryProcessor query,
            IAutoMapper mapper,
            IConfiguration configuration)
        {
            _query = query;
            _mapper = mapper;
            _Configuration = configuration;
        }

        [HttpGet]
        [QueryableResult]
        public IQueryable<OrganizationDTO1> Get()
        {
            var companies = _query.Get();
            return _mapper.Map<Data.Model.Organization, OrganizationDTO1>(companies);
        }
        [HttpGet("GetScreenStatus/{id}")]
        public IList<OrganizationDTO1> GetScreenStatus(int id)
        {
            // Uses the list-oriented OrganizationDTO1, like the status and records endpoints.
            var companies = _query.GetScreenStatus(id);
            return _mapper.Map<Data.Model.Organization, OrganizationDTO1>(companies);
        }

        [HttpGet("{id}")]
        public IQueryable<OrganizationDTO> Get(int id)
        {
            // Returns a queryable of the full OrganizationDTO, which may be empty, rather than a
            // single object.
            var companies = _query.Get(id);
            return _mapper.Map<Data.Model.Organization, OrganizationDTO>(companies);
        }
        [HttpGet("GetRecords/{usertype}")]
        [QueryableResult]
        public IQueryable<OrganizationDTO1> GetRecords(string usertype)
        {
            // usertype comes from the route and is passed through unchanged; the query processor
            // does the filtering.
            var companies = _query.GetRecords(usertype);
            return _mapper.Map<Data.Model.Organization, OrganizationDTO1>(companies);
        }
        [HttpGet("GetStatus/{id}")]
        public IEnumerable<OrganizationDTO1> GetStatus(int id)
        {
            var companies = _query.GetStatus(id);
            return _mapper.Map<Data.Model.Organization, OrganizationDTO1>(companies);
        }
        [HttpGet("GetRisk")]
        [QueryableResult]
        public IQueryable<RiskDTO> GetRisk(int id)
        {
            // The route has no {id}, so id is bound from the query string, and it is 0 when left
            // out.
            var Records = _query.GetRisk(id);
            return _mapper.Map<Data.Model.Risk, RiskDTO>(Records);
        }
        [HttpPost]
        [ValidateModel]
        public async Task<OrganizationDTO> Post([FromForm] OrganizationDTO requestModel)
        {
           
            // Always creates; unlike the financial controllers, there is no lookup by Id first.
            var item = await _query.Create(requestModel);
           
            var model = _mapper.Map<OrganizationDTO>(item);
            return model;
        }
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<OrganizationDTO> Put(int id, [FromForm] OrganizationDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<OrganizationDTO>(item);
            return model;
        }
        [HttpPut("UpdateStatus")]
        [ValidateModel]
        public async Task<OrganizationDTO> UpdateStatus(int id, [FromForm] OrganizationDTO requestModel)
        {
            // Every key read here must be set, because the configuration indexer returns null for
            // a missing key and ToString on null throws before UpdateStatus runs.
            string SafetyUserName = _Configuration["SafetyUserName"].ToString();
            string SafetyUserMail = _Configuration["SafetyUserMail"].ToString();

            string RiskUserName = _Configuration["RiskUserName"].ToString();
            string RiskUserMail = _Configuration["RiskUserMail"].ToString();
            string RiskUserName2 = _Configuration["RiskUserName2"].ToString();
            string RiskUserMail2 = _Configuration["RiskUserMail2"].ToString();
            string OperationName = _Configuration["OperationUserName"].ToString();
            string OperationEmail = _Configuration["OperationUserMail"].ToString();
            string MBPLink = _Configuration["MBPLink"].ToString();
            // The contact values must stay in the order the query processor's parameters expect:
            // risk, second risk, operation, safety, then the link.
            var item = await _query.UpdateStatus(id, requestModel, RiskUserName, RiskUserMail, RiskUserName2, RiskUserMail2, OperationName, OperationEmail, SafetyUserName, SafetyUserMail, MBPLink);
            var model = _mapper.Map<OrganizationDTO>(item);
            return model;
        }
        [HttpGet("{vendorid}/{taxid}")]
        public OrganizationDTO Get(int vendorid, int taxid)
        {
            // Both segments bind as ints, so a non-numeric value fails binding, and the first
            // matching organization is mapped to one DTO.
            var companies = _query.Get(vendorid, taxid);
            var model = _mapper.Map<OrganizationDTO>(companies);
            return model;
        }

        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
