/*
 * Exercises the financial, experience, other, file and comment routes of the app built by the
 * shared factory, each test signing in under one user name and creating its own organization from
 * a distinct vendor id. Tests check results through HTTP and, for the other section's created
 * date, by reading the database context directly in a service scope. After a delete, some routes
 * answer a read with an empty array while others answer with a server error, and the tests pin
 * each behaviour. A theory checks that the financial step needs an extra statement when an
 * independent CPA audits.
 */
using Fenvovan.Data.Access.DAL;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    public class SectionTests : IClassFixture<FenvovanFactory>
    {
        /// <summary>
        /// Class-fixture instance shared by all tests here, so the mail capture must be cleared
        /// before a test counts mails.
        /// </summary>
        private readonly FenvovanFactory _factory;

        public SectionTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Signs in under a specific user name, whose address later receives the financial
        /// completion mail, and creates an organization whose vendor and tax id are both the given
        /// number.
        /// </summary>
        private async Task<(HttpClient Client, int Id)> Organization(int vendorId)
        {
            var client = await Api.SignedIn(_factory, "Nina");
            return (client, await Organizations.Create(client, Organizations.Profile(vendorId, vendorId, "Section Co " + vendorId)));
        }

        /// <summary>
        /// The context is resolved from a fresh scope that is disposed when the method returns;
        /// Single throws if no row has that id.
        /// </summary>
        private DateTime OtherCreatedDate(int otherId)
        {
            using var scope = _factory.Services.CreateScope();
            return scope.ServiceProvider.GetRequiredService<FenvovanContext>().Other.Single(o => o.Id == otherId).CreatedDate;
        }

        /// <summary>
        /// Returns one named section's status string from the first element of the screen-status
        /// array.
        /// </summary>
        private async Task<string> ScreenStatus(HttpClient client, int id, string section) =>
            (await Api.Json(await client.GetAsync($"/api/Organization/GetScreenStatus/{id}")))[0].GetProperty(section).GetString();

        [Fact]
        public async Task Financial_section_is_saved_with_its_statements_mailed_on_completion_and_deleted()
        {
            var (client, id) = await Organization(4501);
            // With no independent CPA and no extended credit, the three uploads below are enough
            // for the finance step to read as completed.
            var fields = new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Is_Independent_CPA"] = "no", ["IS_Extended_Credit"] = "no", ["Bank_Name"] = "First Bank" };
            var created = await Api.Json(await client.PostAsync("/api/Financial", Api.Form(fields,
                ("WIP_Upload", "wip.pdf", "wip"), ("Internal_Balance_Upload", "balance.pdf", "balance"), ("Internal_Profit_Upload", "profit.pdf", "profit"))));
            var financialId = created.GetProperty("id").GetInt32();
            Assert.Equal("Completed", await ScreenStatus(client, id, "finance"));

            // Clears captured mail so the check below sees only mails sent by the update.
            _factory.Smtp.ClearReceivedEmail();
            // Posting again with the Id updates the same financial record, which the id check
            // below confirms.
            fields["Id"] = financialId.ToString();
            fields["Bank_Name"] = "Second Bank";
            // Setting IsCompleted makes the save mail exactly two recipients, the signed-in user
            // and a reviewer; addresses are sorted so the comparison does not depend on send
            // order.
            fields["IsCompleted"] = "true";
            var updated = await Api.Json(await client.PostAsync("/api/Financial", Api.Form(fields)));
            Assert.Equal(financialId, updated.GetProperty("id").GetInt32());
            Assert.Equal(new[] { "nina@northwind.example.com", "rita.voss@example.com" }, _factory.Smtp.ReceivedEmail.SelectMany(m => m.ToAddresses).Select(a => a.Address).OrderBy(a => a));

            var read = (await Api.Json(await client.GetAsync($"/api/Financial/{id}")))[0];
            Assert.Equal("Second Bank", read.GetProperty("bank_Name").GetString());
            // The update sent no files, and all three statements from the first post remain.
            Assert.Equal(3, read.GetProperty("files").GetArrayLength());
            Assert.Contains((await Api.Json(await client.GetAsync("/api/Financial"))).GetProperty("data").EnumerateArray(), f => f.GetProperty("id").GetInt32() == financialId);
            (await client.DeleteAsync($"/api/Financial/{financialId}")).EnsureSuccessStatusCode();
            // Once the organization's only financial record is deleted, the read by organization
            // answers with a server error, not an empty array.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync($"/api/Financial/{id}")).StatusCode);
        }

        [Fact]
        public async Task Experience_lines_are_saved_together_read_updated_and_deleted()
        {
            var (client, id) = await Organization(4502);
            // Prices and dates are sent as strings; this line object is reused as the first entry
            // of the list below.
            var line = new { CompanyId = id, Type = "Commercial", ProjectName = "Harbor Office", ContractPrice = "1200000", CompletionDate = "2024-06-30" };
            // Both experience lines are posted in one request under ExperienceLineDTO, and the
            // read below finds both stored for the organization.
            var created = await Api.Json(await client.PostAsJsonAsync("/api/Experience", new
            {
                CompanyId = id,
                ExperienceLineDTO = new object[] { line, new { CompanyId = id, Type = "Retail", ProjectName = "Mall Annex", ContractPrice = "800000", CompletionDate = "2023-03-31" } }
            }));
            Assert.Equal(2, (await Api.Json(await client.GetAsync($"/api/Experience/{id}"))).GetArrayLength());
            Assert.Equal("Completed", await ScreenStatus(client, id, "experience"));

            var experienceId = created.GetProperty("id").GetInt32();
            // The PUT sends only the company id and a new project name, and the response is the
            // updated line.
            var updated = await Api.Json(await client.PutAsJsonAsync($"/api/Experience/{experienceId}", new { CompanyId = id, ProjectName = "Harbor Tower" }));
            Assert.Equal("Harbor Tower", updated.GetProperty("projectName").GetString());
            (await client.DeleteAsync($"/api/Experience/{experienceId}")).EnsureSuccessStatusCode();
            // Deleting one line by its id leaves the other, so the count drops from 2 to 1.
            Assert.Equal(1, (await Api.Json(await client.GetAsync($"/api/Experience/{id}"))).GetArrayLength());
            // Reading experience for an organization id with no lines, here 999, answers with a
            // server error.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("/api/Experience/999")).StatusCode);
        }

        [Fact]
        public async Task Other_section_is_saved_with_project_details_read_updated_and_deleted()
        {
            var (client, id) = await Organization(4503);
            var fields = new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Is_Any_Limits"] = "no", ["Is_Suspended"] = "no" };
            var created = await Api.Json(await client.PostAsync("/api/Other", Api.Form(fields, ("Project_Details_Upload", "projects.xlsx", "projects"))));
            var otherId = created.GetProperty("id").GetInt32();
            // The created date is read from the database before the update so it can be compared
            // after it.
            var createdDate = OtherCreatedDate(otherId);
            var read = (await Api.Json(await client.GetAsync($"/api/Other/{id}")))[0];
            Assert.Equal("Project_Details_Upload", read.GetProperty("files")[0].GetProperty("file_Type").GetString());

            fields["Is_Suspended"] = "yes";
            fields["Suspended_info"] = "2019, lifted";
            Assert.Equal("2019, lifted", (await Api.Json(await client.PutAsync($"/api/Other/{otherId}", Api.Form(fields)))).GetProperty("suspended_info").GetString());
            // The update must not change the created date stored by the first post.
            Assert.Equal(createdDate, OtherCreatedDate(otherId));
            (await client.DeleteAsync($"/api/Other/{otherId}")).EnsureSuccessStatusCode();
            // Unlike financial, the other section answers an empty array once its record is
            // deleted.
            Assert.Equal(0, (await Api.Json(await client.GetAsync($"/api/Other/{id}"))).GetArrayLength());
        }

        [Fact]
        public async Task Files_are_recorded_listed_by_screen_and_deleted()
        {
            var (client, id) = await Organization(4504);
            // The file route takes OrganizationId rather than CompanyId, and records metadata
            // only, with no file part; the server derives the screen type Safety from the OSHA
            // file type.
            var fields = new Dictionary<string, string> { ["OrganizationId"] = id.ToString(), ["File_Type"] = "OSHA_LastYear_Upload", ["File_Name"] = "osha.pdf" };
            var created = await Api.Json(await client.PostAsync("/api/Files", Api.Form(fields)));
            var fileId = created.GetProperty("id").GetInt32();
            Assert.Equal("Safety", created.GetProperty("screen_Type").GetString());

            // The Screen_Type query narrows the organization's files to one screen.
            Assert.Equal("osha.pdf", (await Api.Json(await client.GetAsync($"/api/Files/{id}?Screen_Type=Safety")))[0].GetProperty("file_Name").GetString());
            Assert.Equal(fileId, (await Api.Json(await client.PutAsync($"/api/Files/{fileId}", Api.Form(fields)))).GetProperty("id").GetInt32());
            Assert.Contains((await Api.Json(await client.GetAsync("/api/Files"))).GetProperty("data").EnumerateArray(), f => f.GetProperty("id").GetInt32() == fileId);
            (await client.DeleteAsync($"/api/Files/{fileId}")).EnsureSuccessStatusCode();
            // With the organization's only safety file deleted, the filtered read answers with a
            // server error.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync($"/api/Files/{id}?Screen_Type=Safety")).StatusCode);
        }

        [Fact]
        public async Task Comments_are_posted_with_attachments_read_by_section_updated_and_deleted()
        {
            var (client, id) = await Organization(4505);
            // The comment is tied to financial id 7 and is read back through that section and id
            // in the route.
            var fields = new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["FinancialId"] = "7", ["Comment"] = "Balance sheet unsigned", ["CreatedBy"] = "Rita" };
            var created = await Api.Json(await client.PostAsync("/api/Comments", Api.Form(fields, ("Attachment", "note.txt", "see page 2"))));
            var commentId = created.GetProperty("id").GetInt32();

            var financial = await Api.Json(await client.GetAsync($"/api/Comments/{id}/financial/7"));
            Assert.Equal("Balance sheet unsigned", financial[0].GetProperty("comment").GetString());
            Assert.Equal("note.txt", financial[0].GetProperty("files")[0].GetProperty("file_Name").GetString());
            // The same id under the safety section finds nothing, because the comment was filed
            // under financial.
            Assert.Equal(0, (await Api.Json(await client.GetAsync($"/api/Comments/{id}/safety/7"))).GetArrayLength());

            fields["Comment"] = "Signed copy received";
            fields["UpdatedBy"] = "Tom";
            // The update adds an updater and an experience id; the three returned values are
            // joined into one string to compare them at once.
            fields["ExperienceId"] = "3";
            var updated = await Api.Json(await client.PutAsync($"/api/Comments/{commentId}", Api.Form(fields)));
            Assert.Equal("Signed copy received Tom 3", $"{updated.GetProperty("comment")} {updated.GetProperty("updatedBy")} {updated.GetProperty("experienceId")}");
            // The list row keeps the creator from the first post alongside the updater from the
            // PUT.
            Assert.Contains((await Api.Json(await client.GetAsync("/api/Comments"))).GetProperty("data").EnumerateArray(),
                c => c.GetProperty("id").GetInt32() == commentId && $"{c.GetProperty("createdBy")} {c.GetProperty("updatedBy")}" == "Rita Tom");
            (await client.DeleteAsync($"/api/Comments/{commentId}")).EnsureSuccessStatusCode();
            // After the delete, the financial read that first returned the comment now answers
            // with a server error instead of an empty array.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync($"/api/Comments/{id}/financial/7")).StatusCode);
        }

        /// <summary>
        /// Each case uses its own vendor id so the two organizations stay apart in the shared
        /// database.
        /// </summary>
        [Theory]
        [InlineData(4511, "yes", "Inprogress")]
        [InlineData(4512, "no", "Completed")]
        public async Task Financial_section_needs_the_CPA_statement_when_an_independent_CPA_audits(int vendorId, string independentCpa, string expected)
        {
            var (client, id) = await Organization(vendorId);
            var fields = new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Is_Independent_CPA"] = independentCpa, ["IS_Extended_Credit"] = "no" };
            // Neither case uploads a CPA statement, so with an independent CPA the step stays in
            // progress, and without one the same three uploads complete it.
            await Api.Json(await client.PostAsync("/api/Financial", Api.Form(fields,
                ("WIP_Upload", "wip.pdf", "wip"), ("Internal_Balance_Upload", "balance.pdf", "balance"), ("Internal_Profit_Upload", "profit.pdf", "profit"))));
            Assert.Equal(expected, await ScreenStatus(client, id, "finance"));
        }
    }
}
