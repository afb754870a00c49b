/*
 * Read-only endpoints for login history and organization counts. History is filtered by tax id and
 * vendor id. The two count endpoints return the organization query processor's results unchanged,
 * with no mapping.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Access;
using Fenvovan.Filters;
using Fenvovan.Maps;
using Fenvovan.Queries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class LogInfoController : ControllerBase
    {
        private readonly IAutoMapper _mapper;
        private readonly ILogInfoQueryProcessor _query;
        public readonly IOrganizationQueryProcessor _queryOrg;
        public LogInfoController(ILogInfoQueryProcessor query, IAutoMapper mapper, IOrganizationQueryProcessor queryOrg)
        {
            _query = query;
            _mapper = mapper;
            _queryOrg = queryOrg;
           

        }
        [HttpGet("{taxid}/{vendorid}")]
        public IList<LoginfoDTO> Get(string taxid,string vendorid)
        {
            // The route gives taxid before vendorid, and both go to the query processor after a
            // fixed first argument. LoginController builds history with the same call.
            var Records = _query.Get("", taxid, vendorid);
            return _mapper.Map<Data.Model.Loginfo, LoginfoDTO>(Records);
        }

        [HttpGet("GetResultInfo")]
        public async Task<RoleResultDTO> GetResultInfo()
        {
            // The result is already a DTO, so it is returned as is.
            var Records =await _queryOrg.GetCount();
            return Records;
        }
        [HttpGet("GetDashboardCount")]
        public async Task<DashboardResultDTO> GetDashboardCount()
        {
            var Records = await _queryOrg.GetDashboardCount();
            return Records;
        }

    }
}
