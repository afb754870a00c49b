/*
 * Drives the organization endpoints end to end: creating a profile with an uploaded document,
 * reading it by id and by its two keys, updating, deleting, downloading the stored file, and
 * moving a company through the prequalification status workflow. Profiles come from
 * Organizations.Profile and are posted by Organizations.Create. Safety and FinancialCalculation
 * rows are written by Save straight into the database. Status changes go through UpdateStatus. The
 * workflow test reads the captured SMTP mailbox after each change, emptying it first because every
 * test in the class shares the factory and its mailbox.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    public class OrganizationTests : IClassFixture<FenvovanFactory>
    {
        private readonly FenvovanFactory _factory;

        public OrganizationTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Adds any mix of entity rows and saves them in one SaveChanges through a fresh scope, so
        /// each call gets its own FenvovanContext and the rows are committed before the next
        /// request reads them.
        /// </summary>
        private void Save(params object[] rows)
        {
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<FenvovanContext>();
            context.AddRange(rows);
            context.SaveChanges();
        }

        /// <summary>
        /// Sends User_Type, the new status and UpdatedBy as a form, with UpdatedBy set to the same
        /// user type; Reject_Reason is added only when a reason is passed, so calls without one
        /// send no such field.
        /// </summary>
        private static async Task<HttpResponseMessage> UpdateStatus(HttpClient client, int id, string userType, string status, string reason = null)
        {
            var fields = new Dictionary<string, string> { ["User_Type"] = userType, ["PreQualification_Status"] = status, ["UpdatedBy"] = userType };
            if (reason != null) fields["Reject_Reason"] = reason;
            return await client.PutAsync($"/api/Organization/UpdateStatus?id={id}", Api.Form(fields));
        }

        [Fact]
        public async Task Profile_is_created_with_a_document_listed_read_updated_and_deleted()
        {
            var client = await Api.SignedIn(_factory, "Nina");
            // The extra tuple uploads one file under the form field W9_Document_Attachment, which
            // the read below reports back as the file's type.
            var id = await Organizations.Create(client, Organizations.Profile(4105, 1234567895, "Northwind Builders"), ("W9_Document_Attachment", "w9.pdf", "W9 of Northwind"));

            var list = await Api.Json(await client.GetAsync("/api/Organization"));
            Assert.Contains(list.GetProperty("data").EnumerateArray(), o => o.GetProperty("id").GetInt32() == id);
            // Reading by id answers with an array, so its first element is taken.
            var read = (await Api.Json(await client.GetAsync($"/api/Organization/{id}")))[0];
            Assert.Equal("W9_Document_Attachment", read.GetProperty("files")[0].GetProperty("file_Type").GetString());
            // This route takes the vendor id and tax id passed to Profile and answers with a
            // single object, not an array.
            var byKeys = await Api.Json(await client.GetAsync("/api/Organization/4105/1234567895"));
            Assert.Equal(id, byKeys.GetProperty("id").GetInt32());

            var profile = Organizations.Profile(4105, 1234567895, "Northwind Builders LLC");
            // The PUT answers with the saved profile, so the new name is read straight from its
            // reply.
            Assert.Equal("Northwind Builders LLC", (await Api.Json(await client.PutAsync($"/api/Organization/{id}", Api.Form(profile)))).GetProperty("companyName").GetString());

            (await client.DeleteAsync($"/api/Organization/{id}")).EnsureSuccessStatusCode();
            list = await Api.Json(await client.GetAsync("/api/Organization"));
            Assert.DoesNotContain(list.GetProperty("data").EnumerateArray(), o => o.GetProperty("id").GetInt32() == id);
            // A second delete of the same id answers 500 rather than succeeding again.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.DeleteAsync($"/api/Organization/{id}")).StatusCode);
        }

        [Fact]
        public async Task A_document_that_was_uploaded_downloads_as_saved()
        {
            var client = await Api.SignedIn(_factory, "Nina");
            var id = await Organizations.Create(client, Organizations.Profile(4301, 301, "Download Co"), ("W9_Document_Attachment", "w9.txt", "the W9 text"));
            // file_Path holds an absolute link under DownloadPdfFile that carries the company id
            // and the Organization folder.
            var link = (await Api.Json(await client.GetAsync($"/api/Organization/{id}")))[0].GetProperty("files")[0].GetProperty("file_Path").GetString();
            Assert.StartsWith($"http://localhost/api/Download/DownloadPdfFile/{id}/Organization/", link);

            // Only the path of the link is requested, so the call reaches the in-process host
            // whatever host the link names; the body must equal the text that was uploaded.
            var download = await client.GetAsync(new Uri(link).AbsolutePath);
            Assert.Equal("the W9 text", await download.Content.ReadAsStringAsync());
            // The same path is refused to a client without a sign-in, and a file name that was
            // never uploaded answers 500.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().GetAsync(new Uri(link).AbsolutePath)).StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync($"/api/Download/DownloadPdfFile/{id}/Organization/missing.txt")).StatusCode);
        }

        [Fact]
        public async Task Section_status_lists_records_and_risk_decisions()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organizations.Create(client, Organizations.Profile(4302, 302, "Status Co"));

            // A full profile marks the organization section Completed, while the safety section
            // reads Inprogress at this point, before any Safety row is saved.
            var screen = (await Api.Json(await client.GetAsync($"/api/Organization/GetScreenStatus/{id}")))[0];
            Assert.Equal("Completed", screen.GetProperty("organizationStatus").GetString());
            Assert.Equal("Safety Program", screen.GetProperty("standing").GetString());
            Assert.Equal("Inprogress", screen.GetProperty("safety").GetString());
            // GetStatus reports standing as the string false, not as a JSON boolean.
            Assert.Equal("false", (await Api.Json(await client.GetAsync($"/api/Organization/GetStatus/{id}")))[0].GetProperty("standing").GetString());

            // The Safety row is saved before the status change. Once RiskUser sets Under Risk
            // Review II, the company shows in the RiskUser2 records and not in the RiskUser ones,
            // and GetRisk reports the first reviewer's status as Approved.
            Save(new Safety { CompanyId = id, Is_Supplier = "yes" });
            (await UpdateStatus(client, id, "RiskUser", "Under Risk Review II")).EnsureSuccessStatusCode();
            var records = await Api.Json(await client.GetAsync("/api/Organization/GetRecords/RiskUser2"));
            Assert.Contains(records.GetProperty("data").EnumerateArray(), o => o.GetProperty("id").GetInt32() == id);
            records = await Api.Json(await client.GetAsync("/api/Organization/GetRecords/RiskUser"));
            Assert.DoesNotContain(records.GetProperty("data").EnumerateArray(), o => o.GetProperty("id").GetInt32() == id);
            var risk = await Api.Json(await client.GetAsync($"/api/Organization/GetRisk?id={id}"));
            Assert.Equal("Approved", risk.GetProperty("data")[0].GetProperty("risk_Reviewer_1_Status").GetString());
        }

        /// <summary>
        /// Each case changes one answer of an otherwise full profile: bankruptcy answered yes
        /// without details, the same yes with details, an empty region, and an empty incorporation
        /// date. Only the case that gives the details ends Completed.
        /// </summary>
        [Theory]
        [InlineData(4401, "Is_Bank_Ruptcy", "yes", "Inprogress")]
        [InlineData(4402, "Bank_Ruptcy_Info", "filed 2010", "Completed")]
        [InlineData(4403, "Fenvovan_Region", "", "Inprogress")]
        [InlineData(4404, "Date_Of_Incorporation", "", "Inprogress")]
        public async Task Organization_section_is_completed_only_when_every_answer_is_given(int vendorId, string field, string value, string expected)
        {
            var client = await Api.SignedIn(_factory);
            var profile = Organizations.Profile(vendorId, 400, "Rules Co");
            profile[field] = value;
            // The Bank_Ruptcy_Info case also sets Is_Bank_Ruptcy to yes, so it differs from the
            // first case only by the details given.
            if (field == "Bank_Ruptcy_Info") profile["Is_Bank_Ruptcy"] = "yes";
            var id = await Organizations.Create(client, profile);
            var screen = (await Api.Json(await client.GetAsync($"/api/Organization/GetScreenStatus/{id}")))[0];
            Assert.Equal(expected, screen.GetProperty("organizationStatus").GetString());
        }

        [Fact]
        public async Task Status_workflow_mails_the_reviewers_approves_statements_and_opens_an_interim_review()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organizations.Create(client, Organizations.Profile(4303, 303, "Workflow Co"));
            // The Safety row supplies the safety officer's address that receives mail later. The
            // FinancialCalculation row is the statement that the Financial Reviewed step is
            // checked to approve.
            Save(new Safety { CompanyId = id, Is_Supplier = "no", Safety_Officer_Name = "Sam Safe", Safety_Officer_Email = "sam@workflow.example.com" },
                new FinancialCalculation { CompanyId = id, TaxId = 303, VendorId = 4303, FinancialYearEndDate = new DateTime(2025, 12, 31) });
            // Emptying the mailbox leaves only the mails of the next status change to be counted.
            _factory.Smtp.ClearReceivedEmail();

            (await UpdateStatus(client, id, "Subcontractor", "Prequal form submitted and under quality check")).EnsureSuccessStatusCode();
            // A subcontractor's submission mails the profile's contact address and one fixed
            // reviewer address.
            Assert.Equal(new[] { "nina@northwind.example.com", "rita.voss@example.com" }, Recipients());

            _factory.Smtp.ClearReceivedEmail();
            var reviewed = await Api.Json(await UpdateStatus(client, id, "RiskUser", "Financial Reviewed"));
            Assert.Equal("Financial Reviewed", reviewed.GetProperty("preQualification_Status").GetString());
            // Financial Reviewed yields four addresses: the contact twice, the safety officer from
            // the Safety row and one other reviewer. Recipients sorts them, so the order of
            // sending does not matter.
            Assert.Equal(new[] { "nina@northwind.example.com", "nina@northwind.example.com", "sam@workflow.example.com", "tom.webb@example.com" }, Recipients());
            using (var scope = _factory.Services.CreateScope())
            {
                // The database, read through a fresh scope, shows that the status change set
                // FinancialApproved on the saved statement.
                Assert.True(scope.ServiceProvider.GetRequiredService<FenvovanContext>().FinancialCalculation.Single(f => f.CompanyId == id).FinancialApproved);
            }

            _factory.Smtp.ClearReceivedEmail();
            (await UpdateStatus(client, id, "RiskUser", "Additional Info Needed from Subcontractor", "the WIP report is missing")).EnsureSuccessStatusCode();
            // A request for more information from the first risk user sends exactly one mail, and
            // its first part carries the given reason.
            Assert.Contains("the WIP report is missing", _factory.Smtp.ReceivedEmail.Single().MessageParts[0].BodyData);

            _factory.Smtp.ClearReceivedEmail();
            (await UpdateStatus(client, id, "RiskUser2", "Additional Info Needed from Subcontractor", "the bank letter is missing")).EnsureSuccessStatusCode();
            // The same request from the second risk user goes only to the contact.
            Assert.Equal(new[] { "nina@northwind.example.com" }, Recipients());
            Assert.Contains("the bank letter is missing", _factory.Smtp.ReceivedEmail.Single().MessageParts[0].BodyData);

            _factory.Smtp.ClearReceivedEmail();
            var approved = await Api.Json(await UpdateStatus(client, id, "RiskUser2", "Reviewed & Prequalified"));
            // Final approval by the second risk user sets isApprovedOnce and sends no mail.
            Assert.True(approved.GetProperty("isApprovedOnce").GetBoolean());
            Assert.Empty(_factory.Smtp.ReceivedEmail);

            // The mailbox is not checked after this point. Interim Review must now list the
            // company among the dashboard's interimItems.
            var interim = await Api.Json(await UpdateStatus(client, id, "RiskUser", "Interim Review"));
            Assert.Equal("Interim Review", interim.GetProperty("preQualification_Status").GetString());
            var dashboard = await Api.Json(await client.GetAsync("/api/LogInfo/GetDashboardCount"));
            Assert.Contains(dashboard.GetProperty("interimItems").EnumerateArray(), i => i.GetProperty("companyId").GetInt32() == id);
        }

        /// <summary>
        /// Flattens the To addresses of every captured mail into one sorted array and keeps
        /// duplicates, so tests compare recipients whatever the order of sending.
        /// </summary>
        private string[] Recipients() => _factory.Smtp.ReceivedEmail.SelectMany(m => m.ToAddresses).Select(a => a.Address).OrderBy(a => a).ToArray();
    }
}
