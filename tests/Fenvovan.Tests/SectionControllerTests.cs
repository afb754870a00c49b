/*
 * Drives the subcontractor section routes of the running app over HTTP, each test signing in
 * through the shared factory and creating its own organization from a distinct vendor id. Each
 * section test posts a record as a form (with file parts) or as JSON, reads it back by
 * organization id, changes it, deletes it, and checks the JSON fields the server returns. The
 * factory also captures outgoing mail, which the safety test inspects after a save. The last test
 * walks the screen-status route as sections are filled in and checks which step is marked as
 * standing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    /// <summary>
    /// The sections a subcontractor fills in (safety, personnel, references, signature) and the safety
    /// reviewer's comments, through their routes, and the screen status they move.
    /// </summary>
    public class SectionControllerTests : IClassFixture<FenvovanFactory>
    {
        /// <summary>
        /// Shared by every test in this class through xUnit's class fixture, so the app, its
        /// database and the mail capture persist between tests; this is why each test uses a
        /// different vendor id and mail checks use Contains rather than exact counts.
        /// </summary>
        private readonly FenvovanFactory _factory;

        public SectionControllerTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Creates an organization (form post, as the profile page sends it) and returns its id.
        /// </summary>
        public static async Task<int> Organization(HttpClient client, string name, int vendorId, string contactMail = "")
        {
            // The tax id is the vendor id plus 9000, so 1601 gives 10601 and each vendor id yields
            // its own tax id; the contact email defaults to empty, so only callers that pass one
            // can expect the contact to be mailed.
            var organization = await Api.Json(await client.PostAsync("/api/Organization", Api.Form(new Dictionary<string, string>
            {
                ["CompanyName"] = name,
                ["VendorID"] = vendorId.ToString(),
                ["TaxID"] = (vendorId + 9000).ToString(),
                ["Contact_Name"] = "Ann " + name,
                ["Contact_Email"] = contactMail,
                ["Fenvovan_Dollar"] = "2500000"
            })));
            // The server answers with camel-cased JSON, so the key is "id" even though the form
            // fields use other casing.
            return organization.GetProperty("id").GetInt32();
        }

        /// <summary>
        /// Sends a GET and parses the body as JSON; Api.Json is expected to fail on a non-success
        /// response.
        /// </summary>
        private static async Task<JsonElement> Get(HttpClient client, string url) => await Api.Json(await client.GetAsync(url));

        /// <summary>
        /// The status route returns an array, and only its first element is used.
        /// </summary>
        private static async Task<JsonElement> ScreenStatus(HttpClient client, int id) => (await Get(client, "/api/Organization/GetScreenStatus/" + id))[0];

        [Fact]
        public async Task Safety_section_is_saved_with_its_documents_mails_reviewer_and_subcontractor_and_is_deleted()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organization(client, "Safety Sixteen", 1601, "ann@sixteen.example.com");

            // The tuple adds one file part as (form field, file name, content); the response
            // echoes the saved section with a files array.
            var saved = await Api.Json(await client.PostAsync("/api/Safety", Api.Form(
                new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Is_Supplier"] = "no", ["Is_Safety_Program"] = "yes" },
                ("Safety_Program_Upload", "program.txt", "our safety program"))));
            var safetyId = saved.GetProperty("id").GetInt32();
            // For safety uploads the stored file type is the form field name itself.
            Assert.Equal("Safety_Program_Upload", saved.GetProperty("files")[0].GetProperty("file_Type").GetString());
            // Saving the safety section mails both the organization's contact address and a fixed
            // reviewer address.
            Assert.Contains(_factory.Smtp.ReceivedEmail, m => m.ToAddresses.Any(a => a.Address == "ann@sixteen.example.com"));
            Assert.Contains(_factory.Smtp.ReceivedEmail, m => m.ToAddresses.Any(a => a.Address == "omar.quill@example.com"));

            // The update carries no upload and sets IsAutosave; the read below still finds exactly
            // one file, so an update without files keeps the documents already stored.
            await Api.Json(await client.PutAsync("/api/Safety/" + safetyId, Api.Form(
                new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Is_Supplier"] = "yes", ["IsAutosave"] = "true" })));
            // Reads by organization id, not by safety id, and gets back an array of that
            // organization's safety records.
            var read = await Get(client, "/api/Safety/" + id);
            Assert.Equal("yes", read[0].GetProperty("is_Supplier").GetString());
            Assert.Single(read[0].GetProperty("files").EnumerateArray());

            (await client.DeleteAsync("/api/Safety/" + safetyId)).EnsureSuccessStatusCode();
            // After the delete the organization has no safety record left, so the array is empty.
            Assert.Empty((await Get(client, "/api/Safety/" + id)).EnumerateArray());
        }

        [Fact]
        public async Task Personnel_section_is_saved_with_its_quality_plan_updated_and_deleted()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organization(client, "Personnel Seventeen", 1701);

            // The upload is sent under QCP_Attachment, but the check below expects it stored as
            // Quality_Control_Plan, unlike safety, where the field name is kept as the type.
            var saved = await Api.Json(await client.PostAsync("/api/Personnel", Api.Form(
                new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Proposed_OP_Name"] = "Bo", ["Is_QCP"] = "yes" },
                ("QCP_Attachment", "plan.txt", "quality control plan"))));
            var personnelId = saved.GetProperty("id").GetInt32();
            Assert.Equal("Quality_Control_Plan", saved.GetProperty("files")[0].GetProperty("file_Type").GetString());

            // The update changes only the proposed name and sends no file; the single stored file
            // must survive it.
            await Api.Json(await client.PutAsync("/api/Personnel/" + personnelId, Api.Form(
                new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Proposed_OP_Name"] = "Cy", ["Is_QCP"] = "yes" })));
            var read = await Get(client, "/api/Personnel/" + id);
            Assert.Equal("Cy", read[0].GetProperty("proposed_OP_Name").GetString());
            Assert.Single(read[0].GetProperty("files").EnumerateArray());
            // The list route without an id wraps its rows in a "data" property, unlike the
            // per-organization read, which returns a bare array.
            Assert.Contains((await Get(client, "/api/Personnel")).GetProperty("data").EnumerateArray(), p => p.GetProperty("id").GetInt32() == personnelId);

            (await client.DeleteAsync("/api/Personnel/" + personnelId)).EnsureSuccessStatusCode();
            Assert.Empty((await Get(client, "/api/Personnel/" + id)).EnumerateArray());
        }

        [Fact]
        public async Task References_are_saved_updated_and_deleted()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organization(client, "Reference Eighteen", 1801);

            // References are posted as JSON rather than as a form; the price is a plain number and
            // reads back as a decimal.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/Reference", new { CompanyId = id, ProjectName = "Bridge", ProjectPrice = 120000 }));
            var referenceId = saved.GetProperty("id").GetInt32();
            // A second reference for the same organization gets its own id, so an organization can
            // hold several references.
            var second = await Api.Json(await client.PostAsJsonAsync("/api/Reference", new { CompanyId = id, ProjectName = "Tunnel" }));
            var secondId = second.GetProperty("id").GetInt32();
            Assert.NotEqual(referenceId, secondId);
            // Posting with the Id of an existing reference updates it in place and returns the
            // same id instead of creating a new row.
            Assert.Equal(secondId, (await Api.Json(await client.PostAsJsonAsync("/api/Reference", new { Id = secondId, CompanyId = id, ProjectName = "Long tunnel" }))).GetProperty("id").GetInt32());
            // Posting with an Id that matches no reference (here secondId + 1000, assumed unused)
            // is rejected with a non-success status.
            Assert.False((await client.PostAsJsonAsync("/api/Reference", new { Id = secondId + 1000, CompanyId = id, ProjectName = "Lost" })).IsSuccessStatusCode);
            // The PUT resends the price; the read below expects it to stay at 120000.
            await Api.Json(await client.PutAsJsonAsync("/api/Reference/" + referenceId, new { CompanyId = id, ProjectName = "Harbour bridge", ProjectPrice = 120000 }));

            var read = await Get(client, "/api/Reference/" + id);
            Assert.Equal("Harbour bridge", read[0].GetProperty("projectName").GetString());
            Assert.Equal(120000m, read[0].GetProperty("projectPrice").GetDecimal());

            (await client.DeleteAsync("/api/Reference/" + referenceId)).EnsureSuccessStatusCode();
            (await client.DeleteAsync("/api/Reference/" + secondId)).EnsureSuccessStatusCode();
            Assert.Empty((await Get(client, "/api/Reference/" + id)).EnumerateArray());
        }

        [Fact]
        public async Task Signature_is_saved_with_its_upload_and_deleted()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organization(client, "Signature Nineteen", 1901);

            var saved = await Api.Json(await client.PostAsync("/api/Signature", Api.Form(
                new Dictionary<string, string> { ["CompanyId"] = id.ToString() }, ("Signature_Upload", "sign.txt", "signed"))));
            var signatureId = saved.GetProperty("id").GetInt32();
            // The first file of the first signature record carries the uploaded name and a
            // download path built from the organization id and the Signature segment.
            var file = (await Get(client, "/api/Signature/" + id))[0].GetProperty("files")[0];
            Assert.Equal("sign.txt", file.GetProperty("file_Name").GetString());
            Assert.Contains("/api/Download/DownloadPdfFile/" + id + "/Signature/", file.GetProperty("file_Path").GetString());

            (await client.DeleteAsync("/api/Signature/" + signatureId)).EnsureSuccessStatusCode();
            Assert.Empty((await Get(client, "/api/Signature/" + id)).EnumerateArray());
        }

        [Fact]
        public async Task Safety_comments_are_saved_updated_and_deleted()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organization(client, "Comment Twenty", 2001);

            // The JSON property names are lower-case here and read back under the same names.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/SafetyComment", new { CompanyId = id, comment = "EMR letter missing", grade_safety = "B" }));
            var commentId = saved.GetProperty("id").GetInt32();
            await Api.Json(await client.PutAsJsonAsync("/api/SafetyComment/" + commentId, new { CompanyId = id, comment = "EMR letter received", grade_safety = "A" }));

            var read = await Get(client, "/api/SafetyComment/" + id);
            Assert.Equal("EMR letter received", read[0].GetProperty("comment").GetString());
            Assert.Equal("A", read[0].GetProperty("grade_safety").GetString());

            (await client.DeleteAsync("/api/SafetyComment/" + commentId)).EnsureSuccessStatusCode();
            Assert.Empty((await Get(client, "/api/SafetyComment/" + id)).EnumerateArray());
        }

        [Fact]
        public async Task Screen_status_moves_as_safety_references_personnel_and_signature_are_saved()
        {
            var client = await Api.SignedIn(_factory);
            var id = await Organization(client, "Status Company", 2101);
            // Base form holding only the company id; later steps copy it so the extra fields of
            // one section never leak into the next.
            var form = new Dictionary<string, string> { ["CompanyId"] = id.ToString() };

            // Before any section is saved, the standing step is the safety program and safety is
            // in progress.
            var status = await ScreenStatus(client, id);
            Assert.Equal("Safety Program", status.GetProperty("standing").GetString());
            Assert.Equal("Inprogress", status.GetProperty("safety").GetString());

            // Answering yes to Is_Supplier alone is enough here for safety to count as completed,
            // and the standing step then moves on to references.
            await Api.Json(await client.PostAsync("/api/Safety", Api.Form(new Dictionary<string, string>(form) { ["Is_Supplier"] = "yes" })));
            status = await ScreenStatus(client, id);
            Assert.Equal("Completed", status.GetProperty("safety").GetString());
            Assert.Equal("References", status.GetProperty("standing").GetString());

            // One reference with IsOneReference set and all project and contact fields filled
            // completes the references step; the standing step then moves to financial info.
            await Api.Json(await client.PostAsJsonAsync("/api/Reference", new
            {
                CompanyId = id, IsOneReference = true, ProjectName = "Depot", ProjectDetail = "Roof", ProjectCity = "Leeds", ProjectState = "WY",
                ProjectFenvovanContact = "Kim", ProjectReference = "Lou", ProjectEmail = "lou@example.com", ProjectContactType = "Owner"
            }));
            status = await ScreenStatus(client, id);
            Assert.Equal("Completed", status.GetProperty("reference").GetString());
            Assert.Equal("Financial Info", status.GetProperty("standing").GetString());

            Assert.Equal("Inprogress", status.GetProperty("personnel").GetString());
            // This set of answers, with no quality plan and no criminal or violation answers
            // marked yes, completes personnel without any upload.
            await Api.Json(await client.PostAsync("/api/Personnel", Api.Form(new Dictionary<string, string>(form)
            {
                ["Proposed_OP_Name"] = "Bo", ["Is_QCP"] = "no", ["Is_OwnEmployee"] = "yes", ["Is_TempLabor"] = "no", ["Work_Types"] = "Roofing",
                ["Is_Criminal_Indictment"] = "no", ["Is_Violation_Of_State"] = "no", ["Is_Federal"] = "no"
            })));
            Assert.Equal("Completed", (await ScreenStatus(client, id)).GetProperty("personnel").GetString());

            // A signature posted without an upload stays in progress; adding the upload through
            // PUT on the same record completes it.
            var signature = await Api.Json(await client.PostAsync("/api/Signature", Api.Form(form)));
            Assert.Equal("Inprogress", (await ScreenStatus(client, id)).GetProperty("signature").GetString());
            await Api.Json(await client.PutAsync("/api/Signature/" + signature.GetProperty("id").GetInt32(), Api.Form(form, ("Signature_Upload", "sign.txt", "signed"))));
            Assert.Equal("Completed", (await ScreenStatus(client, id)).GetProperty("signature").GetString());
        }
    }
}
