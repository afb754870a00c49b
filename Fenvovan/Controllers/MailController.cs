/*
 * Sends an email built from form data through the injected mail service, for authenticated callers
 * only.
 */
using Fenvovan.Api.Common.Email;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class MailController : Controller
    {
        private readonly IMailService mailService;
        public MailController(IMailService mailService)
        {
            this.mailService = mailService;
        }

        [HttpPost("send")]
        public async Task<IActionResult> SendMail([FromForm]MailRequest request)
        {
            // The response is only sent after sending finishes; any exception from the service is
            // passed on.
            await mailService.SendEmailAsync(request);
            return Ok();
        }
    }
}
