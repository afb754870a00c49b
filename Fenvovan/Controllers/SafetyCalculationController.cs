/*
 * Exposes SafetyCalculation records over HTTP through the injected query processor, mapping
 * entities to SafetyCalculationDTO. Its POST looks up an existing row first and then calls either
 * Create or Update, so a single endpoint both adds and changes a statement. The statement read
 * returns the processor's DTO query unmapped, and Put and Delete forward straight to the
 * processor.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    /// <summary>
    /// Every action requires an authorized user, and ApiController turns invalid model state into a
    /// 400 before any action body runs.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class SafetyCalculationController : Controller
    {
        private readonly Queries.ISafetyCalculationQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public SafetyCalculationController(Queries.ISafetyCalculationQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/SafetyCalculation
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.SafetyCalculationDTO> Get()
        {
            var record = _query.Get();
            var source = _mapper.Map<Data.Model.SafetyCalculation, Api.Models.SafetyCalculationDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/SafetyCalculation/statement/5 (the company's yearly statements, newest first)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("statement/{id}")]
        public IQueryable<Api.Models.SafetyCalculationDTO> GetStatementByCompanyId(int id)
        {
            // The processor already returns DTOs, so no mapper step is needed.
            return _query.GetFinancialStatementByCompanyId(id);
        }

        /// <summary>
        /// POST: api/SafetyCalculation (creates the statement, or updates it when its Id exists)
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.SafetyCalculationDTO> Post([FromBody] Api.Models.SafetyCalculationDTO requestModel)
        {
            // CompanyId and Year must both be set, because .Value on a null nullable throws
            // InvalidOperationException before the lookup runs; FirstOrDefault yields null when
            // the query finds no row.
            var item = _query.Get(requestModel.Id, requestModel.CompanyId.Value, requestModel.Year.Value).FirstOrDefault();
            if (item == null)
            {
                item = await _query.Create(requestModel);
            }
            else
            {
                // The found row's Id is used, not requestModel.Id: for a body with Id 0, CompanyId
                // 12 and Year 2020, a found row with Id 7 becomes Update(7, model), while no row
                // means Create(model).
                item = await _query.Update(item.Id, requestModel);
            }
            var model = _mapper.Map<Api.Models.SafetyCalculationDTO>(item);
            return model;
        }

        /// <summary>
        /// The route id is the key given to Update, with no lookup first, unlike POST.
        /// </summary>
        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.SafetyCalculationDTO> Put(int id, [FromBody] Api.Models.SafetyCalculationDTO requestModel)
        {
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.SafetyCalculationDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/SafetyCalculation/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
