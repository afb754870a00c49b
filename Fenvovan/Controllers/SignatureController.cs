/*
 * Serves Signature rows to signed-in callers. Reads turn the query processor's entities into
 * SignatureDTOs through the mapper. Writes hand the posted form to the processor and map the
 * entity it returns. The list read stays a query until the QueryableResult filter pages it.
 */
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class SignatureController : Controller
    {
        /// <summary>
        /// Supplies the entities and does the create, update and delete work; the controller itself
        /// touches no database.
        /// </summary>
        private readonly Queries.ISignatureQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        public SignatureController(Queries.ISignatureQueryProcessor query, Maps.IAutoMapper mapper)
        {
            _query = query;
            _mapper = mapper;
        }

        /// <summary>
        /// GET: api/Signature
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [QueryableResult]
        public IQueryable<Api.Models.SignatureDTO> Get()
        {
            var record = _query.Get();
            // The IQueryable overload projects inside the query, so the filter's Count, Skip and
            // Take still run in the database.
            var source = _mapper.Map<Data.Model.Signature, Api.Models.SignatureDTO>(record);
            return source;
        }

        /// <summary>
        /// GET: api/Signature/5 (the id is the company id)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public IQueryable<Api.Models.SignatureDTO> Get(int id)
        {
            var record = _query.Get(id);
            // This action has no QueryableResult, so the projected query is written out whole as a
            // JSON array, with no Total around it.
            var source = _mapper.Map<Data.Model.Signature, Api.Models.SignatureDTO>(record);
            return source;
        }

        /// <summary>
        /// POST: api/Signature
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateModel]
        public async Task<Api.Models.SignatureDTO> Post([FromForm] Api.Models.SignatureDTO requestModel)
        {
            // The DTO is bound from form fields rather than a JSON body, and the stored entity is
            // mapped back through the object overload.
            var item = await _query.Create(requestModel);
            var model = _mapper.Map<Api.Models.SignatureDTO>(item);
            return model;
        }

        [HttpPut("{id}")]
        [ValidateModel]
        public async Task<Api.Models.SignatureDTO> Put(int id, [FromForm] Api.Models.SignatureDTO requestModel)
        {
            // Same flow as Post, with the route id passed to the processor beside the form DTO.
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<Api.Models.SignatureDTO>(item);
            return model;
        }

        /// <summary>
        /// DELETE: api/Signature/5
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
