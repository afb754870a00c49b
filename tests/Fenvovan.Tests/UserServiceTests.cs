using Fenvovan.Api.Models;
using Fenvovan.Helpers;
using Fenvovan.Service;
using Microsoft.Extensions.Options;
using Xunit;

namespace Fenvovan.Tests
{
    public class UserServiceTests
    {
        private readonly UserService _service = new UserService(Options.Create(new AppSettings { Secret = "a secret of thirty-two characters or more" }));

        [Fact]
        public void Signs_in_with_the_right_password_and_refuses_a_wrong_one()
        {
            var response = _service.Authenticate(new AuthenticateRequest { Username = "Rita", Password = "test" });
            Assert.Equal("RiskUser", response.Role);
            Assert.False(string.IsNullOrEmpty(response.Token));
            Assert.Null(_service.Authenticate(new AuthenticateRequest { Username = "Rita", Password = "wrong" }));
        }
    }
}
