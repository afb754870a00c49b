/*
 * Exercises the statement routes end to end as the user Rita: saving, updating by id, the
 * year-by-year view, grade correction, deletion, and an interim review from its start to its
 * cancellation. Both tests share one factory and so one database, and they stay apart by using
 * different companies, 701 and 702.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    public class FinancialStatementTests : IClassFixture<FenvovanFactory>
    {
        private readonly FenvovanFactory _factory;

        public FinancialStatementTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// All three ids are the company number and equity is fixed, so only the year end and the
        /// revenue tell statements apart. An id of 0 saves a new statement, while an existing id
        /// updates that one.
        /// </summary>
        private static object Statement(int companyId, string yearEnd, decimal revenue, int id = 0) =>
            new { Id = id, TaxId = companyId, VendorId = companyId, CompanyId = companyId, FinancialYearEndDate = yearEnd, Revenue = revenue, Equity = 900000m };

        private static async Task<int> Post(HttpClient client, string url, object statement) =>
            (await Api.Json(await client.PostAsJsonAsync(url, statement))).GetProperty("id").GetInt32();

        [Fact]
        public async Task Statements_are_saved_shown_by_year_corrected_graded_and_deleted()
        {
            var client = await Api.SignedIn(_factory, "Rita");
            var lastYear = await Post(client, "/api/FinancialCalculation", Statement(701, "2025-12-31", 4000000m));
            var older = await Post(client, "/api/FinancialCalculation", Statement(701, "2023-12-31", 3000000m));
            // Posting again with the existing id updates that statement: the same id comes back,
            // and the revenue read below is the new 4,100,000.
            Assert.Equal(lastYear, await Post(client, "/api/FinancialCalculation", Statement(701, "2025-12-31", 4100000m, lastYear)));

            var years = await Api.Json(await client.GetAsync("/api/FinancialCalculation/statement/701"));
            // The view lists four slots counting back from Last Year. The 2023 statement lands in
            // "2 Years ago", and the empty 2024 slot is still listed, with isDataAvailable false.
            Assert.Equal(new[] { "Last Year", "1 Years ago", "2 Years ago", "3 Years ago" }, years.EnumerateArray().Select(y => y.GetProperty("yearStr").GetString()));
            Assert.Equal(4100000m, years[0].GetProperty("revenue").GetDecimal());
            Assert.False(years[1].GetProperty("isDataAvailable").GetBoolean());
            Assert.Equal(older, years[2].GetProperty("id").GetInt32());

            // A PUT whose body has no FinancialGrade leaves the grade null. The next PUT shows
            // that a grade given in lower case comes back in upper case.
            var graded = await Api.Json(await client.PutAsJsonAsync($"/api/FinancialCalculation/{lastYear}", Statement(701, "2025-12-31", 4100000m)));
            Assert.Null(graded.GetProperty("financialGrade").GetString());
            graded = await Api.Json(await client.PutAsJsonAsync($"/api/FinancialCalculation/{lastYear}", new { TaxId = 701, VendorId = 701, CompanyId = 701, FinancialYearEndDate = "2025-12-31", FinancialGrade = "b" }));
            Assert.Equal("B", graded.GetProperty("financialGrade").GetString());
            Assert.Contains((await Api.Json(await client.GetAsync("/api/FinancialCalculation"))).GetProperty("data").EnumerateArray(), s => s.GetProperty("id").GetInt32() == older);

            (await client.DeleteAsync($"/api/FinancialCalculation/{older}")).EnsureSuccessStatusCode();
            // Deleting the 2023 statement empties its slot again, rather than dropping the slot
            // from the view.
            years = await Api.Json(await client.GetAsync("/api/FinancialCalculation/statement/701"));
            Assert.False(years[2].GetProperty("isDataAvailable").GetBoolean());
        }

        [Fact]
        public async Task An_interim_statement_is_shown_first_and_ending_the_review_prequalifies_again()
        {
            var client = await Api.SignedIn(_factory, "Rita");
            var id = await Organizations.Create(client, Organizations.Profile(702, 702, "Interim Co"));
            // The first status set here is the one that cancelling the interim review is checked
            // to restore below.
            var status = new Dictionary<string, string> { ["User_Type"] = "RiskUser2", ["PreQualification_Status"] = "Reviewed & Prequalified" };
            (await client.PutAsync($"/api/Organization/UpdateStatus?id={id}", Api.Form(status))).EnsureSuccessStatusCode();
            status["PreQualification_Status"] = "Interim Review";
            (await client.PutAsync($"/api/Organization/UpdateStatus?id={id}", Api.Form(status))).EnsureSuccessStatusCode();

            // A yearly statement is saved first, so that the interim view has a Last Year entry to
            // list after the interim one.
            await Post(client, "/api/FinancialCalculation", new { TaxId = 702, VendorId = 702, CompanyId = id, FinancialYearEndDate = "2025-12-31", Revenue = 1m });
            var before = await Api.Json(await client.GetAsync($"/api/FinancialCalculation/interim/{id}"));
            Assert.Equal("Interim", before[0].GetProperty("yearStr").GetString());
            // Before any interim statement exists, the interim view already leads with an empty
            // Interim slot.
            Assert.False(before[0].GetProperty("isDataAvailable").GetBoolean());
            var interim = await Post(client, "/api/FinancialCalculation/interim", new { TaxId = 702, VendorId = 702, CompanyId = id, FinancialYearEndDate = "2026-06-30", Revenue = 2m });
            var shown = await Api.Json(await client.GetAsync($"/api/FinancialCalculation/interim/{id}"));
            Assert.Equal(interim, shown[0].GetProperty("id").GetInt32());
            Assert.True(shown[0].GetProperty("isInterim").GetBoolean());
            Assert.Equal("Last Year", shown[1].GetProperty("yearStr").GetString());

            Assert.True((await Api.Json(await client.GetAsync($"/api/FinancialCalculation/cancelinterim/{id}"))).GetBoolean());
            // The rest is checked in the database through the program's own context, since the
            // cancel route returns only true. The status goes back, the interim statement is
            // marked deleted rather than removed, and the review row records the cancellation and
            // an end date.
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<FenvovanContext>();
            Assert.Equal("Reviewed & Prequalified", context.Organization.Single(o => o.Id == id).PreQualification_Status);
            Assert.True(context.FinancialCalculation.Single(f => f.Id == interim).IsDeleted);
            var review = context.InterimReview.Single(r => r.CompanyId == id);
            Assert.True(review.Cancelled && review.InterimEndDate.HasValue);
        }
    }
}
