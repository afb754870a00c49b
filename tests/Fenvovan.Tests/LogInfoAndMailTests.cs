/*
 * Exercises the login log, the dashboard counts and the mail endpoint through the in-process host
 * from FenvovanFactory, signing in with Api.SignedIn and parsing replies with Api.Json. xUnit
 * shares one factory among all tests of the class through IClassFixture, so the database and the
 * captured SMTP mailbox carry over from test to test. The mail test empties the mailbox before it
 * counts messages. The dashboard test creates its companies through the API and then writes
 * Summary rows straight into FenvovanContext.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    public class LogInfoAndMailTests : IClassFixture<FenvovanFactory>
    {
        private readonly FenvovanFactory _factory;

        public LogInfoAndMailTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Finds the one entry in the dashboard's statuses array whose status text matches and
        /// returns its sCount; Single throws, failing the test, when the status is missing or
        /// listed twice.
        /// </summary>
        private static int Count(JsonElement dashboard, string status) =>
            dashboard.GetProperty("statuses").EnumerateArray().Single(s => s.GetProperty("status").GetString() == status).GetProperty("sCount").GetInt32();

        [Fact]
        public async Task Login_log_lists_the_last_logins_of_a_vendor()
        {
            // The first sign-in is made only for its log entry, and the discarded client is not
            // used again; together with the next sign-in it gives the two entries the log is
            // expected to hold.
            await Api.SignedIn(_factory, "Oliver");
            var client = await Api.SignedIn(_factory, "Oliver");
            var log = await Api.Json(await client.GetAsync("/api/LogInfo/1234567894/4104"));
            Assert.Equal(2, log.GetArrayLength());
            Assert.All(log.EnumerateArray(), l => Assert.Equal("Oliver", l.GetProperty("user").GetString()));
            // Each of the three LogInfo routes must refuse a fresh client that carries no sign-in.
            foreach (var route in new[] { "/api/LogInfo/1234567894/4104", "/api/LogInfo/GetResultInfo", "/api/LogInfo/GetDashboardCount" })
            {
                Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().GetAsync(route)).StatusCode);
            }
        }

        [Fact]
        public async Task Dashboard_counts_statuses_renewals_and_expiries_and_lists_the_work_to_do()
        {
            var client = await Api.SignedIn(_factory);
            var underReview = Organizations.Profile(4601, 601, "Review Co");
            // Overwriting the profile's status puts this one company in the review count and makes
            // it the only to-do expected below.
            underReview["PreQualification_Status"] = "Under Risk Review I";
            var reviewId = await Organizations.Create(client, underReview);
            var ids = new List<int>();
            foreach (var (vendor, months) in new[] { (4602, -2), (4603, 3), (4604, 0) })
            {
                var prequalified = Organizations.Profile(vendor, vendor, "Prequalified " + vendor);
                prequalified["PreQualification_Status"] = "Reviewed & Prequalified";
                ids.Add(await Organizations.Create(client, prequalified));
            }
            // Expiry dates are written through a scoped FenvovanContext; the scope, and its
            // context, is disposed once SaveChanges has committed the rows.
            using (var scope = _factory.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<FenvovanContext>();
                // Two months in the past makes this company the one Expired entry, three months
                // ahead makes it neither expired nor upcoming, and ten days ahead makes the third
                // the one upcoming renewal, as the counts below require.
                context.Summary.Add(new Summary { CompanyId = ids[0], PrequalificationExpiryDate = DateTime.Now.AddMonths(-2) });
                context.Summary.Add(new Summary { CompanyId = ids[1], PrequalificationExpiryDate = DateTime.Now.AddMonths(3) });
                context.Summary.Add(new Summary { CompanyId = ids[2], PrequalificationExpiryDate = DateTime.Now.AddDays(10) });
                context.SaveChanges();
            }

            var dashboard = await Api.Json(await client.GetAsync("/api/LogInfo/GetDashboardCount"));
            Assert.Equal(1, Count(dashboard, "Under Risk Review I"));
            // All three still count as Reviewed & Prequalified, even though one is also counted as
            // expired and one as upcoming.
            Assert.Equal(3, Count(dashboard, "Reviewed & Prequalified"));
            Assert.Equal(1, Count(dashboard, "Expired"));
            Assert.Equal(1, Count(dashboard, "Upcoming Prequalification Renewal"));
            Assert.Equal(0, Count(dashboard, "Interim Review"));
            // Four is the review company plus the three prequalified ones.
            Assert.Equal(4, Count(dashboard, "All Subcontractor"));
            Assert.Equal(reviewId, dashboard.GetProperty("todos").EnumerateArray().Single().GetProperty("companyId").GetInt32());

            var counts = await Api.Json(await client.GetAsync("/api/LogInfo/GetResultInfo"));
            // GetResultInfo counts the same four companies as new subcontractors and none as
            // completed.
            Assert.Equal(4, counts.GetProperty("newsubContractor").GetInt32());
            Assert.Equal(0, counts.GetProperty("completed").GetInt32());
        }

        [Fact]
        public async Task A_mail_is_sent_with_its_attachment_and_one_without_recipient_is_not()
        {
            var client = await Api.SignedIn(_factory);
            // The captured mailbox is shared with the other tests of the class, so it is emptied
            // before the message count is checked.
            _factory.Smtp.ClearReceivedEmail();
            var fields = new Dictionary<string, string> { ["ToEmail"] = "hugo@contoso.example.com", ["Subject"] = "Your prequalification", ["Body"] = "<p>Welcome</p>" };
            // A client without a sign-in is refused before any mail goes out.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().PostAsync("/api/Mail/send", Api.Form(fields))).StatusCode);
            (await client.PostAsync("/api/Mail/send", Api.Form(fields, ("Attachments", "checklist.txt", "1. W9")))).EnsureSuccessStatusCode();
            // The attachment tuple gives the form field, the file name and the file's text; the
            // raw message data is then searched for the file name.
            var mail = _factory.Smtp.ReceivedEmail.Single();
            Assert.Equal("hugo@contoso.example.com", mail.ToAddresses.Single().Address);
            Assert.Equal("Your prequalification", mail.Headers["Subject"]);
            Assert.Contains("checklist.txt", mail.Data);

            // Without ToEmail the request still succeeds, yet no second message reaches the
            // mailbox.
            fields.Remove("ToEmail");
            (await client.PostAsync("/api/Mail/send", Api.Form(fields))).EnsureSuccessStatusCode();
            Assert.Single(_factory.Smtp.ReceivedEmail);
        }
    }
}
