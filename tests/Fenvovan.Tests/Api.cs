/*
 * Drives the program over HTTP as a client would. SignedIn logs a user in and sets the returned
 * token on the client as a bearer header. Form builds the multipart bodies that the form routes
 * take. Json turns a response into a JSON element, so a test that chains these calls fails at the
 * first request that does not succeed.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Fenvovan.Tests
{
    /// <summary>
    /// Calls as a client of the program makes them: sign in for a token, post forms with files, read JSON.
    /// </summary>
    public static class Api
    {
        public static async Task<HttpClient> SignedIn(FenvovanFactory factory, string user = "Lena")
        {
            var client = factory.CreateClient();
            var response = await client.PostAsJsonAsync("/api/Login/authenticate", new { Username = user, Password = "test" });
            // Reading the token through Json means a rejected login throws with the server's
            // reply, instead of failing later on a missing token.
            var token = (await Json(response)).GetProperty("token").GetString();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        /// <summary>
        /// A multipart form of the fields; each file is (field name, file name, content).
        /// </summary>
        public static MultipartFormDataContent Form(IDictionary<string, string> fields, params (string Field, string Name, string Content)[] files)
        {
            var form = new MultipartFormDataContent();
            foreach (var field in fields)
            {
                form.Add(new StringContent(field.Value), field.Key);
            }
            foreach (var file in files)
            {
                var content = new ByteArrayContent(Encoding.UTF8.GetBytes(file.Content));
                // Every file part is sent as text/plain, whatever its file name.
                content.Headers.ContentType = new MediaTypeHeaderValue("text/plain");
                form.Add(content, file.Field, file.Name);
            }
            return form;
        }

        public static async Task<JsonElement> Json(HttpResponseMessage response)
        {
            var text = await response.Content.ReadAsStringAsync();
            // The exception carries the status code, the request URI and the response body, so a
            // failing test shows what the server answered.
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"{(int)response.StatusCode} {response.RequestMessage?.RequestUri}: {text}");
            }
            // Clone gives an element that stays usable on its own, apart from the parsed document.
            return JsonDocument.Parse(text).RootElement.Clone();
        }
    }
}
