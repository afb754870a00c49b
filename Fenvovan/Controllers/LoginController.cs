/*
 * Handles login and user creation. The class has no [Authorize], so authenticate can be reached
 * without a token; addUser has its own attribute. After a successful authentication, the
 * controller records a login entry and attaches the caller's login history to the response.
 */
using Fenvovan.Api.Models;
using Fenvovan.Maps;
using Fenvovan.Queries;
using Fenvovan.Service;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LoginController : ControllerBase
    {
        private IUserService _userService;
        public IAutoMapper _mapper { get; }
        private readonly ILogInfoQueryProcessor _query;
        public LoginController(IUserService userService, ILogInfoQueryProcessor query, IAutoMapper mapper)
        {
            _userService = userService;
            _query = query;
            _mapper = mapper;
        }

        [HttpPost("authenticate")]
        public async Task<IActionResult> Authenticate(AuthenticateRequest model)
        {
            // A null response counts as a failed login. In that case nothing is logged, no history
            // is loaded, and Ok is returned with a null body.
            var response = _userService.Authenticate(model);
            if(response != null)
            {
               // The entry is created before the history is read, so the returned history can
               // include this login.
               await _query.Create(new LoginfoDTO
                {
                    CreateUser = model.Username,
                    UpdatedUser = model.Username,
                    user= model.Username,
                    type = Data.Model.MessageType.login,
                    Company= response.CompanyName,
                    TaxId=response.TaxId,
                    VendorID=response.VendorId
                });
            }
            // History is matched by the tax id and vendor id from the authentication result, not
            // by username.
            var logInfos = response != null ? _query.Get("",response.TaxId, response.VendorId) : null;
            if(logInfos!=null)
            {
               var logInfo=_mapper.Map<Data.Model.Loginfo, Api.Models.LoginfoDTO>(logInfos);
                response.logInfo = logInfo;
            }                                        
            return Ok(response);            
        }
        [Authorize]
        [HttpPost("addUser")]
        public int AddUser(UserDTO model)
        {            
            _userService.CreateUser(model);
            // Returns 1 whatever CreateUser does; it only fails if an exception is thrown.
            return 1;
        }
    }
}
