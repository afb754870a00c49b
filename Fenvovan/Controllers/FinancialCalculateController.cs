/*
 * Starts financial calculations for authenticated callers. Both POST routes pass the same JSON
 * FinanceCalculate model to the query processor's executeSp method. They differ only in the
 * boolean flag: false for api/FinancialCalculate and true for api/FinancialCalculate/interim.
 * Neither action returns data, so a successful call ends with an empty response.
 */
using AutoMapper.QueryableExtensions;
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class FinancialCalculateController : Controller
    {
        private readonly Queries.IFinancialCalculationQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;
        private readonly IWebHostEnvironment _hostingEnvironment;
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        /// <param name="configuration"></param>
        public FinancialCalculateController(Queries.IFinancialCalculationQueryProcessor query, Maps.IAutoMapper mapper, IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            _query = query;
            _mapper = mapper;
            this._Configuration = configuration;
            this._hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// POST: api/FinancialCalculate
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>        
        [HttpPost]
        [ValidateModel]
        public void PostCalculate([FromBody] Api.Models.FinanceCalculate requestModel)
        {
             // Any value executeSp returns is discarded. The caller sees only success or an error.
             _query.executeSp(requestModel, false);
        }

        [HttpPost("interim")]
        [ValidateModel]
        public void PostInterimCalculate([FromBody] Api.Models.FinanceCalculate requestModel)
        {
            // The true flag is the only difference from PostCalculate.
            _query.executeSp(requestModel, true);
        }
    }
}
