/*
 * Drives the review endpoints over HTTP against the shared in-process host. Each company is
 * created through SectionControllerTests.Organization, and JSON bodies are then posted to the
 * safety, financial, summary, interim review, company and project routes. Status changes go
 * through a local UpdateStatus that, unlike the one in OrganizationTests, sends no UpdatedBy and
 * an empty user type unless one is given. A few checks read FenvovanContext directly to see audit
 * fields the replies leave out. Deleted companies and projects answer 500 on read, while a deleted
 * interim review reads as an empty array.
 */
using Fenvovan.Data.Access.DAL;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    /// <summary>
    /// What the reviewers work with: safety statements, the summary, interim reviews, and the companies and
    /// projects lists; and the summary's figures, taken from the statements once they are approved.
    /// </summary>
    public class ReviewControllerTests : IClassFixture<FenvovanFactory>
    {
        private readonly FenvovanFactory _factory;

        public ReviewControllerTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Shorthand for a GET whose reply is parsed as JSON.
        /// </summary>
        private static async Task<JsonElement> Get(HttpClient client, string url) => await Api.Json(await client.GetAsync(url));

        /// <summary>
        /// Sends only the new status and the user type; the empty default stands for a change made
        /// without naming a reviewer.
        /// </summary>
        private static Task<HttpResponseMessage> UpdateStatus(HttpClient client, int id, string status, string userType = "") =>
            client.PutAsync("/api/Organization/UpdateStatus?id=" + id, Api.Form(new Dictionary<string, string> { ["PreQualification_Status"] = status, ["User_Type"] = userType }));

        [Fact]
        public async Task Safety_statement_fills_the_three_years_before_it_and_is_updated_by_post_and_put()
        {
            var client = await Api.SignedIn(_factory);
            var id = await SectionControllerTests.Organization(client, "Statement Company", 3101);

            // One row for 2025 carries three EMR values and three TRIR values, along with the tax
            // and vendor ids.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/SafetyCalculation", new { CompanyId = id, Year = 2025, EMR = 0.9m, EMR1 = 0.8m, EMR2 = 0.7m, TRIR = 1.5m, TRIR1 = 1.6m, TRIR2 = 1.7m, TaxId = 12101, VendorId = 3101 }));
            var statementId = saved.GetProperty("id").GetInt32();
            var statement = await Get(client, "/api/SafetyCalculation/statement/" + id);
            // The statement reads back as four years, newest first: 2025 and the three years
            // before it.
            Assert.Equal(new[] { 2025, 2024, 2023, 2022 }, statement.EnumerateArray().Select(s => s.GetProperty("year").GetInt32()));
            // EMR, EMR1 and EMR2 land on 2025, 2024 and 2023, which leaves 2022 at zero.
            Assert.Equal(new[] { 0.9m, 0.8m, 0.7m, 0m }, statement.EnumerateArray().Select(s => s.GetProperty("emr").GetDecimal()));
            // TRIR values sit one year further back: TRIR on 2024, TRIR1 on 2023 and TRIR2 on
            // 2022, so 2025 holds zero.
            Assert.Equal(new[] { 0m, 1.5m, 1.6m, 1.7m }, statement.EnumerateArray().Select(s => s.GetProperty("trir").GetDecimal()));
            // The 2025 entry keeps the id returned by the post.
            Assert.Equal(statementId, statement[0].GetProperty("id").GetInt32());

            // Posting again with Id set updates the same statement and returns its id instead of
            // adding a new one.
            var again = await Api.Json(await client.PostAsJsonAsync("/api/SafetyCalculation", new { Id = statementId, CompanyId = id, Year = 2025, EMR = 1.1m, EMR1 = 0.8m, EMR2 = 0.7m, TRIR = 2.5m, TRIR1 = 1.6m, TRIR2 = 1.7m }));
            Assert.Equal(statementId, again.GetProperty("id").GetInt32());
            // The PUT's new EMR of 1.2 and EMR2 of 0.6 appear on 2025 and 2023, and the TRIR of
            // 2.5 shows on 2024.
            await Api.Json(await client.PutAsJsonAsync("/api/SafetyCalculation/" + statementId, new { CompanyId = id, Year = 2025, EMR = 1.2m, EMR1 = 0.8m, EMR2 = 0.6m, TRIR = 2.5m, TRIR1 = 1.6m, TRIR2 = 1.7m }));
            statement = await Get(client, "/api/SafetyCalculation/statement/" + id);
            Assert.Equal(new[] { 1.2m, 0.8m, 0.6m, 0m }, statement.EnumerateArray().Select(s => s.GetProperty("emr").GetDecimal()));
            Assert.Equal(2.5m, statement[1].GetProperty("trir").GetDecimal());
            // The list holds four rows for the company, one per year of the statement, so the
            // repeated post and the put added none.
            Assert.Equal(4, (await Get(client, "/api/SafetyCalculation")).GetProperty("data").EnumerateArray().Count(s => s.GetProperty("companyId").GetInt32() == id));

            (await client.DeleteAsync("/api/SafetyCalculation/" + statementId)).EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task Summary_is_saved_read_as_an_interim_template_updated_deleted_and_its_interim_review_cancelled()
        {
            var client = await Api.SignedIn(_factory);
            var id = await SectionControllerTests.Organization(client, "Summary Company", 3201);

            // The first summary sets a single CSRT limit of 400000.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/Summary", new { CompanyId = id, ProjectName = "Depot", DateOfSubFinancials = "2025-12-31", CSRTSingleLimit = 400000, CSRTAggLimit = 900000, ApprovedDate = "2026-01-15" }));
            var summaryId = saved.GetProperty("id").GetInt32();
            // An interim financial statement with grade C is posted for the same company.
            await Api.Json(await client.PostAsJsonAsync("/api/FinancialCalculation/interim", new { CompanyId = id, FinancialYearEndDate = "2026-06-30", FinancialGrade = "C" }));

            // The interim template comes back unsaved, with id -1 and a single limit of 0.
            // prevCSRT carries the 400000 of the saved summary, and financialGrade carries the
            // grade of the interim statement.
            var interim = await Get(client, "/api/Summary/interim/" + id);
            Assert.Equal(-1, interim.GetProperty("summary").GetProperty("id").GetInt32());
            Assert.Equal(400000m, interim.GetProperty("prevCSRT").GetDecimal());
            Assert.Equal(0m, interim.GetProperty("summary").GetProperty("csrtSingleLimit").GetDecimal());
            Assert.Equal("C", interim.GetProperty("financialGrade").GetString());

            // The PUT goes by the summary's id, while the read below goes by the company id.
            await Api.Json(await client.PutAsJsonAsync("/api/Summary/" + summaryId, new { CompanyId = id, ProjectName = "Depot", DateOfSubFinancials = "2025-12-31", CSRTSingleLimit = 450000 }));
            Assert.Equal(450000m, (await Get(client, "/api/Summary/" + id)).GetProperty("summary").GetProperty("csrtSingleLimit").GetDecimal());
            (await client.DeleteAsync("/api/Summary/" + summaryId)).EnsureSuccessStatusCode();
            // After deletion the read still answers, with a summary whose id is 0.
            Assert.Equal(0, (await Get(client, "/api/Summary/" + id)).GetProperty("summary").GetProperty("id").GetInt32());

            (await UpdateStatus(client, id, "Reviewed & Prequalified", "RiskUser2")).EnsureSuccessStatusCode();
            (await UpdateStatus(client, id, "Interim Review")).EnsureSuccessStatusCode();
            // Approval by the second risk user, followed by Interim Review with an empty user
            // type, leaves the company in Interim Review.
            Assert.Equal("Interim Review", (await Get(client, "/api/Organization/" + id))[0].GetProperty("preQualification_Status").GetString());
            // Cancelling answers true and puts the company back to Reviewed & Prequalified.
            Assert.True((await Api.Json(await client.PostAsJsonAsync("/api/Summary/cancelinterim", new { CompanyID = id, ModifiedBy = "Lena" }))).GetBoolean());
            Assert.Equal("Reviewed & Prequalified", (await Get(client, "/api/Organization/" + id))[0].GetProperty("preQualification_Status").GetString());
        }

        [Fact]
        public async Task Interim_review_is_opened_read_updated_and_removed()
        {
            var client = await Api.SignedIn(_factory);
            var id = await SectionControllerTests.Organization(client, "Interim Company", 3301);

            // ModifiedBy on the post becomes the review's creating user.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/InterimReview", new { CompanyID = id, TaxId = 12301, VendorId = 3301, ModifiedBy = "Lena" }));
            var reviewId = saved.GetProperty("id").GetInt32();
            Assert.Contains((await Get(client, "/api/InterimReview")).GetProperty("data").EnumerateArray(), r => r.GetProperty("id").GetInt32() == reviewId);

            // The PUT changes only the vendor id and names a new modifier.
            await Api.Json(await client.PutAsJsonAsync("/api/InterimReview/" + reviewId, new { CompanyID = id, TaxId = 12301, VendorId = 3302, ModifiedBy = "Tom" }));
            Assert.Equal(3302, (await Get(client, "/api/InterimReview/" + reviewId))[0].GetProperty("vendorId").GetInt32());
            using (var scope = _factory.Services.CreateScope())
            {
                // The audit fields are read from the database: the creator comes from the post,
                // the updater from the put, and the creation time must be earlier than the update
                // time.
                var review = scope.ServiceProvider.GetRequiredService<FenvovanContext>().InterimReview.Single(r => r.Id == reviewId);
                Assert.Equal("Lena Tom", $"{review.CreateUser} {review.UpdatedUser}");
                Assert.True(review.CreatedDate < review.UpdatedDate);
            }

            (await client.DeleteAsync("/api/InterimReview/" + reviewId)).EnsureSuccessStatusCode();
            // Reading a deleted review answers with an empty array, not an error.
            Assert.Empty((await Get(client, "/api/InterimReview/" + reviewId)).EnumerateArray());
        }

        [Fact]
        public async Task Companies_are_signed_up_once_by_name_updated_and_deleted()
        {
            var client = await Api.SignedIn(_factory);

            // City and Union_Shop are given with the first sign-up.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/Company", new { CompanyName = "Gamma Works", City = "York", Union_Shop = 1 }));
            var companyId = saved.GetProperty("id").GetInt32();
            // A second company with the same name is refused with 500, and the list still holds
            // exactly one Gamma Works.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.PostAsJsonAsync("/api/Company", new { CompanyName = "Gamma Works" })).StatusCode);
            Assert.Single((await Get(client, "/api/Company")).GetProperty("data").EnumerateArray(), c => c.GetProperty("companyName").GetString() == "Gamma Works");

            // The PUT moves the company to Hull, which the read by id then shows.
            await Api.Json(await client.PutAsJsonAsync("/api/Company/" + companyId, new { CompanyName = "Gamma Works", City = "Hull" }));
            Assert.Equal("Hull", (await Get(client, "/api/Company/" + companyId)).GetProperty("city").GetString());

            (await client.DeleteAsync("/api/Company/" + companyId)).EnsureSuccessStatusCode();
            // Once deleted, reading the company answers 500.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("/api/Company/" + companyId)).StatusCode);
        }

        [Fact]
        public async Task Projects_are_listed_once_by_name_updated_and_deleted()
        {
            var client = await Api.SignedIn(_factory);

            // The project is created with a start date, a bid end date and a trade number.
            var saved = await Api.Json(await client.PostAsJsonAsync("/api/Project", new { ProjectName = "Tower", StartDate = "2026-03-01", BidEndDate = "2026-02-01", Trade = 3 }));
            var projectId = saved.GetProperty("id").GetInt32();
            // A second project with the same name is refused with 500, as with companies.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.PostAsJsonAsync("/api/Project", new { ProjectName = "Tower" })).StatusCode);
            Assert.Single((await Get(client, "/api/Project")).GetProperty("data").EnumerateArray(), p => p.GetProperty("projectName").GetString() == "Tower");

            // The PUT changes the start date and the trade.
            await Api.Json(await client.PutAsJsonAsync("/api/Project/" + projectId, new { ProjectName = "Tower", StartDate = "2026-04-01", Trade = 4 }));
            var read = await Get(client, "/api/Project/" + projectId);
            // Dates come back in ISO form without a time zone, so the 2026-04-01 sent reads as
            // 2026-04-01T00:00:00.
            Assert.Equal("2026-04-01T00:00:00", read.GetProperty("startDate").GetString());
            Assert.Equal(4, read.GetProperty("trade").GetInt32());

            (await client.DeleteAsync("/api/Project/" + projectId)).EnsureSuccessStatusCode();
            // Once deleted, reading the project answers 500.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("/api/Project/" + projectId)).StatusCode);
        }

        [Fact]
        public async Task Summary_shows_the_figures_of_the_statements_once_they_are_approved()
        {
            var client = await Api.SignedIn(_factory);
            var id = await SectionControllerTests.Organization(client, "Figures Company", 3401);
            // The summary's work types come from a Personnel form posted for the company.
            await Api.Json(await client.PostAsync("/api/Personnel", Api.Form(new Dictionary<string, string> { ["CompanyId"] = id.ToString(), ["Work_Types"] = "Roofing" })));
            // The figures of this financial statement are what the summary values checked after
            // approval match.
            await Api.Json(await client.PostAsJsonAsync("/api/FinancialCalculation", new
            {
                CompanyId = id, FinancialYearEndDate = "2025-12-31", FinancialGrade = "B", TotalAssets = 1000000, Underbillings = 50000,
                LineofCredit = 80000, UnusedLineofCredit = 20000, FiveXWorkingCaptial = 500000, CashEquivalents = 70000, TangibleNetWorth = 300000
            }));
            await Api.Json(await client.PostAsJsonAsync("/api/SafetyCalculation", new { CompanyId = id, Year = 2025, SafetyGradeBySafety = "A", OverallSafetyNotes = "Good record", ReasonForChangeofSafetyGrade = "EMR fell" }));

            // Before any review, work types and size of work already show, but both the financial
            // grade and the safety grade are null.
            var summary = await Get(client, "/api/Summary/" + id);
            Assert.Equal("Roofing", summary.GetProperty("workTypes").GetString());
            Assert.Equal("2500000", summary.GetProperty("sizeOfWork").GetString());
            Assert.Equal(JsonValueKind.Null, summary.GetProperty("financialGrade").ValueKind);
            Assert.Equal(JsonValueKind.Null, summary.GetProperty("safetyGradeSelected").ValueKind);

            (await UpdateStatus(client, id, "Financial Reviewed")).EnsureSuccessStatusCode();
            (await UpdateStatus(client, id, "Safety Reviewed")).EnsureSuccessStatusCode();
            // After Financial Reviewed and Safety Reviewed, both sent with an empty user type, the
            // grades and figures appear.
            summary = await Get(client, "/api/Summary/" + id);
            Assert.Equal("B", summary.GetProperty("financialGrade").GetString());
            // Underbilling of 5 matches 50000 out of 1000000 total assets, as a percentage.
            Assert.Equal(5m, summary.GetProperty("underbilling").GetDecimal());
            // 25 matches 20000 unused out of an 80000 line of credit, as a percentage.
            Assert.Equal(25m, summary.GetProperty("unusedLOCPercentage").GetDecimal());
            // 100000 is one fifth of the 500000 posted as FiveXWorkingCaptial.
            Assert.Equal(100000m, summary.GetProperty("workCapital").GetDecimal());
            // Net worth equals the posted tangible net worth.
            Assert.Equal(300000m, summary.GetProperty("netWorth").GetDecimal());
            // The summary's financials date matches the statement's year end.
            Assert.Equal("2025-12-31T00:00:00", summary.GetProperty("summary").GetProperty("dateOfSubFinancials").GetString());
            // The safety grade, the overall notes and the reason for a grade change match the
            // values posted with the safety statement.
            Assert.Equal("A", summary.GetProperty("safetyGradeSelected").GetString());
            Assert.Equal("Good record", summary.GetProperty("safetyReviewNotes").GetString());
            Assert.Equal("EMR fell", summary.GetProperty("summary").GetProperty("gradeChangeNotes").GetString());
        }
    }
}
