/*
 * Checks the grading arithmetic through the public routes. Each test saves statements for fresh
 * companies, posts a calculation for one vendor and date, reads the rows back and compares them
 * with values worked out by hand. NewCompany hands out numbers from one static counter, so every
 * test and every theory row grades a company that no earlier case touched, even though all of them
 * share one factory and one database. Checking that a neighbouring date or vendor stays null shows
 * that the calculation is confined to the key it was given.
 */
using Fenvovan.Api.Models;
using Fenvovan.Api.Models.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Fenvovan.Tests
{
    /// <summary>
    /// POST api/FinancialCalculate runs the stored procedures (on the stand-in, their bodies), which
    /// fill the ratios, scores and grades of the statements of one TaxId, VendorId and date. Each test uses
    /// companies of its own; a company's VendorId and CompanyId are its number, its TaxId 900000000 + number.
    /// </summary>
    public class GradeCalculationTests : IClassFixture<FenvovanFactory>
    {
        // Every ratio in its strongest band: working capital 2,000,000, revenue 5 x equity, backlog 4 x equity.
        private const string Strong = "TotalCurrentAssets=3000000 TotalCurrentLiabilities=1000000 CashEquivalents=1000000 MarketableSecurities=250000 "
            + "AccountsReceivableRetainage=1250000 AccountsPayableRetainage=800000 Underbillings=200000 TotalLiabilities=2000000 Equity=2000000 "
            + "IntagibleAssets=0 Revenue=10000000 CostOfGoodSold=8000000 NetIncomeBeforeTaxes=600000 BacklogLast=8000000 LineofCredit=500000 "
            + "LineofCreditPayable=200000";

        /// <summary>
        /// The counter is raised by Interlocked.Increment before use, so the first company is 5001.
        /// </summary>
        private static int _lastCompany = 5000;
        private readonly FenvovanFactory _factory;

        public GradeCalculationTests(FenvovanFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task Calculate_fills_the_ratios_scores_and_grade_of_the_statement()
        {
            var client = await Api.SignedIn(_factory);
            var company = NewCompany();
            var other = NewCompany();
            // The 2021 statement, two years earlier, supplies the equity of 1,600,000 that
            // TwoYearChangeInNetWorth compares against: (2,000,000 - 1,600,000) / 1,600,000 = 25
            // percent.
            await Save(client, company, "2021-12-31", "Equity=1600000");
            await Save(client, company, "2023-12-31", Strong);
            await Save(client, other, "2023-12-31", Strong);

            await Calculate(client, company, "2023-12-31", "financial");

            var statements = await Statements(client, "statement", company);
            var statement = statements.Single(s => s.FinancialYearEndDate.Year == 2023);
            // From Strong, working capital is 3,000,000 - 1,000,000 = 2,000,000, and five times
            // that is 10,000,000. A quarter of the 10,000,000 revenue is 2,500,000, and the unused
            // credit line is 500,000 - 200,000 = 300,000.
            Assert.Equal(10000000m, statement.FiveXWorkingCaptial);
            Assert.Equal(2500000m, statement.OneFourthAnnualRevenue);
            Assert.Equal(300000m, statement.UnusedLineofCredit);
            Assert.Equal(2000000m, statement.TangibleNetWorth);
            Assert.Equal(3m, statement.CurrentRatio);
            // Quick assets are cash 1,000,000 + securities 250,000 + receivables 1,250,000 =
            // 2,500,000, divided by current liabilities of 1,000,000.
            Assert.Equal(2.5m, statement.QuickRatio);
            Assert.Equal(8m, statement.NetCash);
            Assert.Equal(5m, statement.RevenueToNWEquity);
            Assert.Equal(0.25m, statement.NetWorthtoBacklog);
            Assert.Equal(5m, statement.RevenueWorkingCaptial);
            Assert.Equal(0.1m, statement.UnderbillingWorkingCaptial);
            Assert.Equal(1m, statement.DebtToEquity);
            Assert.Equal(1m, statement.DebtToNetWorth);
            // Percentage ratios are stated times 100: 600,000 / 2,000,000 gives 30, (10,000,000 -
            // 8,000,000) / 10,000,000 gives 20, and 600,000 / 10,000,000 gives 6.
            Assert.Equal(30m, statement.ReturnOnEquity);
            Assert.Equal(20m, statement.GrossProfit);
            Assert.Equal(6m, statement.NetProfit);
            Assert.Equal(25m, statement.TwoYearChangeInNetWorth);
            // Revenue over receivables is 10,000,000 / 1,250,000 = 8, and cost of revenue over
            // payables is 8,000,000 / 800,000 = 10.
            Assert.Equal(8m, statement.RevenueOverReceivables);
            Assert.Equal(10m, statement.CostofRevToPayables);
            Assert.Equal("2 2 2 2 2", Scores(statement));
            // All five group scores at their maximum of 2 sum to 10, which grades A.
            Assert.Equal("A", statement.FinancialGrade);

            // The statement of another date and that of another vendor on the same date stay as saved.
            Assert.Null(statements.Single(s => s.FinancialYearEndDate.Year == 2021).FinancialGrade);
            var untouched = (await Statements(client, "statement", other)).Single(s => s.FinancialYearEndDate.Year == 2023);
            Assert.Null(untouched.FinancialGrade);
            Assert.Null(untouched.RevenueToNWEquity);
        }

        [Fact]
        public async Task Interim_calculate_grades_the_interim_statement_only()
        {
            var client = await Api.SignedIn(_factory);
            var company = NewCompany();
            await Save(client, company, "2024-06-30", Strong);
            // The yearly and interim statements share a date and figures, so only the interim flag
            // decides which one gets graded.
            await Save(client, company, "2024-06-30", Strong, interim: true);

            await Calculate(client, company, "2024-06-30", "financial", interim: true);

            var statements = await Statements(client, "interim", company);
            var interim = statements.Single(s => s.YearStr == "Interim");
            Assert.Equal(5m, interim.RevenueToNWEquity);
            // The interim statement has no statement two years before it, so the two-year change
            // stays null. Profitability drops from 2 to 1.5, made up of the three other
            // profitability ratios at 0.5 each, and the sum of 9.5 still grades A.
            Assert.Null(interim.TwoYearChangeInNetWorth);
            Assert.Equal("2 2 2 1.5 2", Scores(interim));
            Assert.Equal("A", interim.FinancialGrade);
            var yearly = statements.Single(s => s.YearStr == "Last Year");
            Assert.Null(yearly.FinancialGrade);
            Assert.Null(yearly.NetWorthScore);
        }

        [Fact]
        public async Task Safety_calculate_scores_the_rows_of_the_year_of_the_date()
        {
            var client = await Api.SignedIn(_factory);
            var company = NewCompany();
            var other = NewCompany();
            await SaveSafety(client, company, "yes", "yes", "yes", 0.75m, 1.2m);
            await SaveSafety(client, other, "yes", "yes", "yes", 0.75m, 1.2m);

            await Calculate(client, company, "2023-12-31", "safety");

            var rows = await SafetyRows(client);
            // Officer, program and policy answered yes earn 10 each, an EMR of 0.75 earns 40 and a
            // TRIR of 1.2 earns 30, for 100 points and an A. The policy score is read back as a
            // string.
            var graded = rows.Single(s => s.VendorId == company && s.Year == 2023);
            Assert.Equal(10, graded.SafetyOfficerScore);
            Assert.Equal(10, graded.SafetyProgramScore);
            Assert.Equal("10", graded.DrugAlcoholPolicyScore);
            Assert.Equal(40, graded.EMRScore);
            Assert.Equal(30, graded.TRIRScore);
            Assert.Equal(100, graded.SafetyScore);
            Assert.Equal("A", graded.CalculatedSafetyGrade);
            // The 2022 row that saving creates stays ungraded, and so does the other company's
            // 2023 row.
            Assert.Null(rows.Single(s => s.VendorId == company && s.Year == 2022).CalculatedSafetyGrade);
            Assert.Null(rows.Single(s => s.VendorId == other && s.Year == 2023).SafetyScore);
        }

        /// <summary>
        /// Ratios at the edges of their bands and group score sums at the edges of the grades. Scores are
        /// NetWorth, WorkingCapital, Leverage, Profitability and OperationEfficiency; figures not given are
        /// null, so their ratios are null and earn no points.
        /// </summary>
        [Theory]
        // revenue/equity 10, equity/backlog 0.1, debt/equity 2: strongest; sum 4 gives C
        [InlineData("Revenue=10000000 Equity=1000000 BacklogLast=10000000 TotalLiabilities=2000000", "2 0 2 0 0", "C")]
        // equity/backlog 0.095 fair; sum 3.5 gives D
        [InlineData("Revenue=10000000 Equity=1000000 BacklogLast=10500000 TotalLiabilities=2000000", "1.5 0 2 0 0", "D")]
        // revenue/equity 20, equity/backlog 0.05, debt/equity 3: fair
        [InlineData("Revenue=20000000 Equity=1000000 BacklogLast=20000000 TotalLiabilities=3000000", "1 0 1 0 0", "D")]
        // revenue/equity 21, equity/backlog 0.04, debt/equity 3.1: weak
        [InlineData("Revenue=21000000 Equity=1000000 BacklogLast=25000000 TotalLiabilities=3100000", "0 0 0 0 0", "D")]
        // revenue/working capital 5, underbillings/working capital 0.25: strongest; sum 6 gives B
        [InlineData("Revenue=10000000 Equity=1000000 BacklogLast=10000000 TotalLiabilities=2000000 TotalCurrentAssets=3000000 TotalCurrentLiabilities=1000000 Underbillings=500000", "2 2 2 0 0", "B")]
        // revenue/working capital 10 strongest, underbillings/working capital 0.5 fair; sum 5.5 gives C
        [InlineData("Revenue=10000000 Equity=1000000 BacklogLast=10000000 TotalLiabilities=2000000 TotalCurrentAssets=3000000 TotalCurrentLiabilities=2000000 Underbillings=500000", "2 1.5 2 0 0", "C")]
        // revenue/receivables 10, cost of revenue/payables 6 fair, gross profit 25%; sum 8 gives A
        [InlineData("Revenue=10000000 Equity=1000000 BacklogLast=10000000 TotalLiabilities=2000000 TotalCurrentAssets=3000000 TotalCurrentLiabilities=1000000 Underbillings=500000 AccountsReceivableRetainage=1000000 CostOfGoodSold=7500000 AccountsPayableRetainage=1250000", "2 2 2 0.5 1.5", "A")]
        // revenue/receivables 4 fair; sum 7.5 gives B
        [InlineData("Revenue=10000000 Equity=1000000 BacklogLast=10000000 TotalLiabilities=2000000 TotalCurrentAssets=3000000 TotalCurrentLiabilities=1000000 Underbillings=500000 AccountsReceivableRetainage=2500000 CostOfGoodSold=7500000 AccountsPayableRetainage=1250000", "2 2 2 0.5 1", "B")]
        // return on equity 15, gross profit 15: strongest; net profit 1.5: weak
        [InlineData("Revenue=10000000 Equity=1000000 NetIncomeBeforeTaxes=150000 CostOfGoodSold=8500000", "1 0 0 1 0", "D")]
        // return on equity 50 and net profit 5: strongest; gross profit 10: fair
        [InlineData("Revenue=10000000 Equity=1000000 NetIncomeBeforeTaxes=500000 CostOfGoodSold=9000000", "1 0 0 1.25 0", "D")]
        // return on equity 5 fair; net profit 0.5 and gross profit 9: weak
        [InlineData("Revenue=10000000 Equity=1000000 NetIncomeBeforeTaxes=50000 CostOfGoodSold=9100000", "1 0 0 0.25 0", "D")]
        public async Task Financial_bands_at_their_edges(string figures, string scores, string grade)
        {
            var client = await Api.SignedIn(_factory);
            var company = NewCompany();
            await Save(client, company, "2023-12-31", figures);

            await Calculate(client, company, "2023-12-31", "financial");

            // The statement route lists year slots, and only the slot holding the one saved
            // statement has data.
            var statement = (await Statements(client, "statement", company)).Single(s => s.isDataAvailable);
            Assert.Equal(scores, Scores(statement));
            // Across the rows, a sum of 8 grades A, 6 grades B and 4 grades C, while 7.5, 5.5 and
            // 3.5 fall one grade lower. A ratio in its strongest band earns 1 point in NetWorth
            // and 0.5 in Profitability; a fair band earns half that.
            Assert.Equal(grade, statement.FinancialGrade);
        }

        [Fact]
        public async Task A_zero_denominator_gives_a_null_ratio_and_no_points()
        {
            var client = await Api.SignedIn(_factory);
            var company = NewCompany();
            // Revenue, equity, backlog, receivables and current liabilities are zero, so every
            // ratio that divides by one of them comes back null rather than as an error.
            await Save(client, company, "2023-12-31", "Revenue=0 Equity=0 IntagibleAssets=0 TotalLiabilities=800000 TotalCurrentAssets=500000 "
                + "TotalCurrentLiabilities=0 NetIncomeBeforeTaxes=-50000 CostOfGoodSold=0 BacklogLast=0 AccountsReceivableRetainage=0");

            await Calculate(client, company, "2023-12-31", "financial");

            var statement = (await Statements(client, "statement", company)).Single(s => s.isDataAvailable);
            Assert.Null(statement.RevenueToNWEquity);
            Assert.Null(statement.NetWorthtoBacklog);
            Assert.Null(statement.DebtToEquity);
            Assert.Null(statement.DebtToNetWorth);
            Assert.Null(statement.ReturnOnEquity);
            Assert.Null(statement.GrossProfit);
            Assert.Null(statement.NetProfit);
            Assert.Null(statement.CurrentRatio);
            Assert.Null(statement.QuickRatio);
            Assert.Null(statement.RevenueOverReceivables);
            // Revenue over working capital is 0 / (500,000 - 0) = 0, a real zero rather than null,
            // yet it still earns no WorkingCapital points.
            Assert.Equal(0m, statement.RevenueWorkingCaptial);
            Assert.Equal("0 0 0 0 0", Scores(statement));
            // With every score at 0, the sum is 0 and the grade is D.
            Assert.Equal("D", statement.FinancialGrade);
        }

        /// <summary>
        /// EMR and the entered TRIR at the edges of their bands and safety scores at the edges of the grades.
        /// An EMR of 0 or none earns no points, and so does no TRIR.
        /// </summary>
        [Theory]
        [InlineData("yes", "yes", "yes", 0.8, 1.5, 40, 30, 100, "A")]
        [InlineData("Yes", "yes", "no", 0.8, 3.0, 40, 20, 80, "A")]
        [InlineData("yes", "yes", "no", 0.81, 1.51, 30, 20, 70, "B")]
        [InlineData("no", "no", "yes", 1.0, 3.0, 30, 20, 60, "B")]
        [InlineData("no", "no", "yes", 1.01, 3.01, 20, 10, 40, "C")]
        [InlineData("no", "no", "no", 1.2, 4.5, 20, 10, 30, "D")]
        [InlineData("no", null, "no", 1.21, 4.51, 0, 0, 0, "D")]
        [InlineData(null, null, null, 0.0, 0.0, 0, 30, 30, "D")]
        [InlineData(null, null, null, null, null, 0, 0, 0, "D")]
        public async Task Safety_bands_at_their_edges(string officer, string program, string policy, double? emr, double? trir,
            int emrScore, int trirScore, int safetyScore, string grade)
        {
            var client = await Api.SignedIn(_factory);
            var company = NewCompany();
            // InlineData cannot carry decimals, so EMR and TRIR arrive as doubles and are cast
            // here; a null stays null.
            await SaveSafety(client, company, officer, program, policy, (decimal?)emr, (decimal?)trir);

            await Calculate(client, company, "2023-12-31", "safety");

            var graded = (await SafetyRows(client)).Single(s => s.VendorId == company && s.Year == 2023);
            Assert.Equal(emrScore, graded.EMRScore);
            Assert.Equal(trirScore, graded.TRIRScore);
            // By these rows, the EMR bands end at 0.8, 1.0 and 1.2 for 40, 30 and 20 points, and
            // the TRIR bands end at 1.5, 3.0 and 4.5 for 30, 20 and 10 points. A capitalised Yes
            // counts as yes, and totals of 80, 60 and 40 are the lowest seen for A, B and C. A
            // TRIR of 0 still earns 30.
            Assert.Equal(safetyScore, graded.SafetyScore);
            Assert.Equal(grade, graded.CalculatedSafetyGrade);
        }

        /// <summary>
        /// Interlocked makes each call return a number that no other call has returned.
        /// </summary>
        private static int NewCompany() => Interlocked.Increment(ref _lastCompany);

        /// <summary>
        /// Saves a statement of the company with the figures, given as "Name=value Name=value".
        /// </summary>
        private static async Task Save(HttpClient client, int company, string date, string figures, bool interim = false)
        {
            // TaxId follows the class's 900000000 + company rule, so Calculate, which builds the
            // same TaxId, finds this statement.
            var statement = new Dictionary<string, object>
            {
                ["TaxId"] = 900000000 + company,
                ["VendorId"] = company,
                ["CompanyId"] = company,
                ["FinancialYearEndDate"] = date
            };
            // Each "Name=value" pair becomes a JSON property, and figures that are left out are
            // not sent at all. The invariant culture keeps the decimal point independent of the
            // machine's settings.
            foreach (var figure in figures.Split(' '))
            {
                var nameAndValue = figure.Split('=');
                statement[nameAndValue[0]] = decimal.Parse(nameAndValue[1], CultureInfo.InvariantCulture);
            }
            // Json is awaited only for its status check, so a rejected save fails the test here.
            await Api.Json(await client.PostAsJsonAsync(interim ? "api/FinancialCalculation/interim" : "api/FinancialCalculation", statement));
        }

        private static async Task Calculate(HttpClient client, int company, string date, string type, bool interim = false)
        {
            // Taxid, VendorId and FinanceDate select the statements to grade, and Type chooses
            // between financial and safety scoring.
            var request = new { Taxid = 900000000 + company, VendorId = company, FinanceDate = date, Type = type };
            var response = await client.PostAsJsonAsync(interim ? "api/FinancialCalculate/interim" : "api/FinancialCalculate", request);
            // The response body is not read; results are checked by fetching the statements
            // afterwards.
            response.EnsureSuccessStatusCode();
        }

        private static async Task<List<FinancialCalculationDTO>> Statements(HttpClient client, string route, int company)
        {
            // The route is "statement" for the yearly view, or "interim" for the view led by the
            // interim slot.
            return await client.GetFromJsonAsync<List<FinancialCalculationDTO>>($"api/FinancialCalculation/{route}/{company}");
        }

        private static string Scores(FinancialCalculationDTO statement)
        {
            // The 0.## format drops trailing zeros, so 2.00 reads as 2 and 1.50 as 1.5, matching
            // the expected strings. A null score joins as an empty string.
            return string.Join(" ", new[] { statement.NetWorthScore, statement.WorkingCapitalScore, statement.LeverageScore,
                statement.ProfitabilityScore, statement.OperationEfficiencyScore }.Select(score => score?.ToString("0.##", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Saves the company's 2023 safety statement; the processor keeps the entered TRIR on the 2022 row.
        /// </summary>
        private static async Task SaveSafety(HttpClient client, int company, string officer, string program, string policy, decimal? emr, decimal? trir)
        {
            // EMR1, EMR2, TRIR1 and TRIR2 are fixed for every case, so differences between cases
            // come from the answers and the entered EMR and TRIR.
            await Api.Json(await client.PostAsJsonAsync("api/SafetyCalculation", new
            {
                TaxId = 900000000 + company, VendorId = company, CompanyId = company, Year = 2023,
                SafetyOfficer = officer, SafetyProgram = program, DrugAlcoholPolicy = policy, EMR = emr, EMR1 = 1.15m, EMR2 = 0.7m,
                TRIR = trir, TRIR1 = 5.0m, TRIR2 = 1.1m
            }));
        }

        private static async Task<SafetyCalculationDTO[]> SafetyRows(HttpClient client)
        {
            // The route returns every company's safety rows, so callers pick their own by VendorId
            // and Year.
            return (await client.GetFromJsonAsync<DataResult<SafetyCalculationDTO>>("api/SafetyCalculation")).Data;
        }
    }
}
