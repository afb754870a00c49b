/*
 * Defines an EF Core schema migration that creates two SQL Server tables of per-record financial
 * and safety calculation values when applied, and drops them again when reverted. Up builds
 * FinancialCalculations first and SafetyCalculations second. Each table has an identity integer
 * key, audit columns and an IsActive flag. Down removes the same two tables. The DbContext and
 * Migration attributes tie the class to FenvovanContext and give the ID that the tooling uses to
 * order migrations and to tell whether this one has already run.
 */
using System;
using Fenvovan.Data.Access.DAL;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Fenvovan.Migrations
{
    [DbContext(typeof(FenvovanContext))]
    [Migration("20220209071647_safetyfinancialcalucations")]
    public partial class safetyfinancialcalucations : Migration
    {
        /// <summary>
        /// Empty constructor; the attributes let EF Core tooling bind this migration to
        /// FenvovanContext and order it by ID.
        /// </summary>
        public safetyfinancialcalucations() {
        }

        /// <summary>
        /// Runs when the migration is applied forward. Each CreateTable call becomes one CREATE
        /// TABLE statement, issued in the order written. Any table added or renamed here must also
        /// be handled in Down, so that a rollback leaves no stray tables behind.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each anonymous-type property is the builder's handle for a column. Where a name
            // argument is given, that string becomes the real SQL column name. Columns such as
            // Cash/CashEquivalents, %GrossProfit, D&BPayIndex or 2YearChangeInNetWorth therefore
            // contain characters that are not legal in C# identifiers, and raw SQL must quote
            // them. Every money or ratio column is a nullable decimal(18,6): at most 12 digits
            // before the point and 6 after, so 1234.5678912 is stored as 1234.567891. Id is an
            // identity column seeded at 1 that steps by 1, so inserts must not supply it.
            migrationBuilder.CreateTable(
                name: "FinancialCalculations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    QualificationId = table.Column<int>(type: "int", nullable: false),
                    BidId = table.Column<int>(type: "int", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CashCashEquivalents = table.Column<decimal>(name: "Cash/CashEquivalents", type: "decimal(18,6)", nullable: true),
                    Receivables = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    OtherCurrentLiabilities = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    FederalDebt = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    PriorYearsFinancialLines = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    GoodwillPatentsIntagibleAssets = table.Column<decimal>(name: "Goodwill/Patents/IntagibleAssets", type: "decimal(18,6)", nullable: true),
                    Depreciation = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    IncomeTaxes = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Amortization = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Personnel = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    OfficeRent = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    PropertyTaxes = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Hardware = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    CostOfGoodSoldConstruction = table.Column<decimal>(name: "CostOfGoodSold/Construction", type: "decimal(18,6)", nullable: true),
                    OperatingExpenses = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Equipment = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Travel = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    GraduatedSalary = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    DBPayIndex = table.Column<decimal>(name: "D&BPayIndex", type: "decimal(18,6)", nullable: true),
                    Revenue = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Overbillings = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    Underbillings = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    CurrentAssets = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    CurrentLiabilities = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    WorkingCaptial = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    TotalAssets = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    RevenueToWorkingCaptial = table.Column<decimal>(name: "Revenue/WorkingCaptial", type: "decimal(18,6)", nullable: true),
                    UnderbillingsToWorkingCaptial = table.Column<decimal>(name: "Underbillings/WorkingCaptial", type: "decimal(18,6)", nullable: true),
                    TangibleNetWorth = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    TotalLiabilities = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    NetWorth = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    GrossProfit = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    NetProfit = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    GrossProfitPercentage = table.Column<decimal>(name: "%GrossProfit", type: "decimal(18,6)", nullable: true),
                    NetProfitPercentage = table.Column<decimal>(name: "%NetProfit", type: "decimal(18,6)", nullable: true),
                    TwoYearChangeInNetWorth = table.Column<decimal>(name: "2YearChangeInNetWorth", type: "decimal(18,6)", nullable: true),
                    EBITDA = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    OperatingCashFlow = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    RevenueXGrossProfit = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    CurrentRatio = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    FiveTimesWorkingCaptial = table.Column<decimal>(name: "5*WorkingCaptial", type: "decimal(18,6)", nullable: true),
                    TwentyFivePercentAnnualRevenue = table.Column<decimal>(name: "25%AnnualRevenue", type: "decimal(18,6)", nullable: true),
                    NetProfitXNetWorth = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    NetCashPercentage = table.Column<decimal>(name: "NetCash%", type: "decimal(18,6)", nullable: true),
                    Grade = table.Column<string>(type: "char(1)", nullable: true),
                    ModifiedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreatedByUserId = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ModifiedByUserId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CreatedBy = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // Id alone forms the primary key. QualificationId and BidId are required
                    // integers in this table but carry no foreign key or uniqueness constraint, so
                    // nothing here prevents several rows for the same bid or qualification. Grade
                    // is char(1), so it holds exactly one character when set.
                    table.PrimaryKey("PK_FinancialCalculations", x => x.Id);
                });

            // The second table is created after the financial one. Unlike FinancialCalculations,
            // its QualificationId and BidId are nullable, so a row may exist without either.
            // Several answer and score fields are stored as strings rather than numbers:
            // varchar(20) for the program and policy answers, varchar(1) for INC and AUTO, and
            // nvarchar(max) for Drug&AlcoholPolicyScore, TotalSafetyScore, SafetyGradeScore and
            // SafetyGrade. Any arithmetic on those fields needs parsing first, and the varchar
            // columns hold only non-Unicode text within their length limits.
            migrationBuilder.CreateTable(
                name: "SafetyCalculations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    QualificationId = table.Column<int>(type: "int", nullable: true),
                    BidId = table.Column<int>(type: "int", nullable: true),
                    CompanyTypeId = table.Column<int>(type: "int", nullable: true),
                    NumberOfEmployees = table.Column<string>(type: "varchar(20)", nullable: true),
                    TotalRevenuesLast3Years = table.Column<int>(type: "int", nullable: true),
                    WrittenSafetyProgram = table.Column<string>(type: "varchar(20)", nullable: true),
                    WrittenSafetyProgramScore = table.Column<int>(type: "int", nullable: true),
                    DrugAlcoholPolicy = table.Column<string>(name: "Drug&AlcoholPolicy", type: "varchar(20)", nullable: true),
                    DrugAlcoholPolicyScore = table.Column<string>(name: "Drug&AlcoholPolicyScore", type: "nvarchar(max)", nullable: true),
                    Subscontractors6MonthsScore = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    InsuredSubscontractorScore = table.Column<int>(type: "int", nullable: true),
                    ConstructionDocument30DaysScore = table.Column<decimal>(type: "decimal(18,6)", nullable: true),
                    FrequencyIH = table.Column<int>(type: "int", nullable: true),
                    Thresholds = table.Column<int>(type: "int", nullable: true),
                    INC = table.Column<string>(type: "varchar(1)", nullable: true),
                    AUTO = table.Column<string>(type: "varchar(1)", nullable: true),
                    TotalSafetyScore = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyGradeScore = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyGrade = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ModifiedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreatedByUserId = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ModifiedByUserId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CreatedBy = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // Uses the same single-column identity primary key as the financial table. No
                    // indexes, foreign keys or check constraints are added, so score ranges and
                    // grade values are not enforced by the database.
                    table.PrimaryKey("PK_SafetyCalculations", x => x.Id);
                });
        }

        /// <summary>
        /// Reverts Up by dropping both tables, which removes every row they hold. No step here
        /// copies the data elsewhere first, so rolling back past this migration loses the stored
        /// calculations.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table references the other in this migration, so dropping
            // FinancialCalculations before SafetyCalculations has no dependency to respect.
            migrationBuilder.DropTable(
                name: "FinancialCalculations");

            // Drops the second table. After this step the database has neither table, which is the
            // state it was in before Up ran.
            migrationBuilder.DropTable(
                name: "SafetyCalculations");
        }
    }
}
