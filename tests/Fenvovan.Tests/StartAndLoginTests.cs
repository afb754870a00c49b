/*
 * Checks that the app starts against the factory, creates its database file and serves the swagger
 * document, then exercises the login routes: authenticate returns the user's data and login log, a
 * wrong password gets a 204 No Content, and addUser refuses unauthenticated callers but adds users
 * for a signed-in one.
 */
using Fenvovan.Service;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    public class StartAndLoginTests : IClassFixture<FenvovanFactory>
    {
        private readonly FenvovanFactory _factory;

        public StartAndLoginTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task Starts_creates_its_database_and_serves_swagger()
        {
            var client = _factory.CreateClient();
            var swagger = await client.GetStringAsync("/swagger/v1/swagger.json");
            Assert.Contains("/api/Organization/UpdateStatus", swagger);
            // Startup must have created the database file in the factory's content root.
            Assert.True(File.Exists(Path.Combine(_factory.ContentRoot, "test.db")));
        }

        [Fact]
        public async Task Signs_in_logs_the_login_and_refuses_a_wrong_password()
        {
            var client = _factory.CreateClient();
            var response = await Api.Json(await client.PostAsJsonAsync("/api/Login/authenticate", new { Username = "Nina", Password = "test" }));
            Assert.Equal("Northwind Builders", response.GetProperty("companyName").GetString());
            // The first login log entry must carry type 2.
            Assert.Equal(2, response.GetProperty("logInfo")[0].GetProperty("type").GetInt32());
            var oliver = await Api.Json(await client.PostAsJsonAsync("/api/Login/authenticate", new { Username = "Oliver", Password = "test" }));
            // The id returned by authenticate resolves through the user service to the same user
            // name.
            Assert.Equal("Oliver", _factory.Services.GetRequiredService<IUserService>().GetById(oliver.GetProperty("id").GetInt32()).Username);

            var wrong = await client.PostAsJsonAsync("/api/Login/authenticate", new { Username = "Nina", Password = "nope" });
            // A wrong password yields 204 No Content, not 401.
            Assert.Equal(HttpStatusCode.NoContent, wrong.StatusCode);
        }

        [Fact]
        public async Task An_added_user_can_sign_in()
        {
            var zoe = new { Email = "zoe@example.com", Username = "Zoe", FirstName = "Zoe", TaxId = "900000099", VendorId = "7777", Role = "risk_mprequal" };
            // Without signing in, addUser answers 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().PostAsJsonAsync("/api/Login/addUser", zoe)).StatusCode);
            var client = await Api.SignedIn(_factory);
            var added = await client.PostAsJsonAsync("/api/Login/addUser", zoe);
            Assert.Equal("1", await added.Content.ReadAsStringAsync());
            // The new user signs in with the email as user name and the password "test", and the
            // role sent as risk_mprequal comes back as RiskUser.
            var response = await Api.Json(await client.PostAsJsonAsync("/api/Login/authenticate", new { Username = "zoe@example.com", Password = "test" }));
            Assert.Equal("RiskUser", response.GetProperty("role").GetString());

            // Oliver's vendor and tax ids are shared by two of the built-in users.
            var shared = await client.PostAsJsonAsync("/api/Login/addUser", new { Email = "ann@example.com", TaxId = "1234567894", VendorId = "4104" });
            Assert.Equal("1", await shared.Content.ReadAsStringAsync());
        }
    }
}
