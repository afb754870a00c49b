/*
 * Builds the whole schema in one step. It creates twenty tables, each with an identity key and the
 * same IsDeleted, date and user audit columns, then the foreign keys and indexes of Files, then
 * three stored procedures. Up creates every table Files points to before Files itself. Down
 * reverses this: it drops the procedures, then Files, then the tables Files referenced. Only Files
 * declares foreign keys, so CompanyId, OrganizationId and the other id columns elsewhere are plain
 * integers the database does not check.
 */
using System;
using Fenvovan.Data.Access.DAL;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Fenvovan.Migrations
{
    /// <summary>
    /// Creates every table of the current model. Generated with dotnet-ef against SQL Server; the three
    /// stored procedures that EFUnitOfWork calls are added at the end.
    /// </summary>
    [DbContext(typeof(FenvovanContext))]
    [Migration("20261213102743_prequalificationtables")]
    public partial class prequalificationtables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Comment rows belong to a company through the required CompanyId. The seven nullable
            // section ids let one comment point at a section such as Safety or Signature, or at
            // none. The identity annotation "1, 1" makes SQL Server number Ids itself, starting at
            // 1 and adding 1 per insert. An insert that names Id fails unless IDENTITY_INSERT is
            // on.
            migrationBuilder.CreateTable(
                name: "Comments",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    OrganizationId = table.Column<int>(type: "int", nullable: true),
                    SafetyId = table.Column<int>(type: "int", nullable: true),
                    FinancialId = table.Column<int>(type: "int", nullable: true),
                    PersonnelId = table.Column<int>(type: "int", nullable: true),
                    ExperienceId = table.Column<int>(type: "int", nullable: true),
                    SuretyId = table.Column<int>(type: "int", nullable: true),
                    SignatureId = table.Column<int>(type: "int", nullable: true),
                    Comment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.CommentId refers to this key, so Comments is created before Files and
                    // dropped after it in Down.
                    table.PrimaryKey("PK_Comments", x => x.Id);
                });

            // Companies has no CompanyId of its own, and no foreign key in this schema points at
            // its Id. Nonunion_Shop, Union_Shop, Prevailing_Wage and Do_Not_Share are non-null
            // ints, so a row saved without setting them stores 0 rather than NULL.
            migrationBuilder.CreateTable(
                name: "Companies",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Country = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Address1 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Address2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    City = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Zipcode = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    FirstName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LastName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Phone = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Mobile = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Fax = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Title = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Primary_Function = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Nonunion_Shop = table.Column<int>(type: "int", nullable: false),
                    Union_Shop = table.Column<int>(type: "int", nullable: false),
                    Prevailing_Wage = table.Column<int>(type: "int", nullable: false),
                    Do_Not_Share = table.Column<int>(type: "int", nullable: false),
                    Certification = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Trades = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Service_Area = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // No index is marked non-clustered, so SQL Server makes this primary key
                    // clustered by default and keeps the rows in Id order.
                    table.PrimaryKey("PK_Companies", x => x.Id);
                });

            // Each Experience row holds one project of a company: its name, price, completion date
            // and place, plus failure answers with their Info text. ContractPrice is text, so sums
            // or comparisons of prices need a conversion. CompletionDate is a non-null datetime2,
            // which also accepts DateTime.MinValue, the value an unset DateTime property writes.
            migrationBuilder.CreateTable(
                name: "Experience",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsOwner = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ContractPrice = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CompletionDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    City = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Company_Failed = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Company_Failed_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Officer_Failed = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Officer_Failed_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Comments.ExperienceId can hold these Ids. Files has no ExperienceId column,
                    // so no file row can be tied to an Experience row.
                    table.PrimaryKey("PK_Experience", x => x.Id);
                });

            // Financial holds a company's accounting and bank-credit answers, all as nullable
            // text, including the amounts in Appr_CreditValue and Appr_CreditValue_Used. The
            // numeric figures and the FinancialGrade column live in FinancialCalculation instead.
            migrationBuilder.CreateTable(
                name: "Financial",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    Is_Independent_CPA = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_CPA = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IS_Extended_Credit = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Appr_CreditValue = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Appr_CreditValue_Used = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Bank_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Bank_Contact_Personnnel = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Bank_Contact_email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Bank_Contact_phone = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.FinancialId refers to this key, so a Financial row cannot be deleted
                    // while file rows still point at it.
                    table.PrimaryKey("PK_Financial", x => x.Id);
                });

            // Each row holds one set of statement figures with the required TaxId, VendorId and
            // FinancialYearEndDate and a nullable CompanyId; no unique constraint stops several
            // rows from sharing them. Every amount and ratio is a nullable decimal(18,6), with up
            // to 12 digits before the point and exactly 6 after. So 1.5 is stored as 1.500000, and
            // a value of one trillion or more does not fit.
            migrationBuilder.CreateTable(
                name: "FinancialCalculation",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: true),
                    TaxId = table.Column<int>(type: "int", nullable: false),
                    VendorId = table.Column<int>(type: "int", nullable: false),
                    FinancialYearEndDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CashEquivalents = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    AccountsReceivableRetainage = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    MarketableSecurities = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    Underbillings = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TotalCurrentAssets = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    IntagibleAssets = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TotalAssets = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    AccountsPayableRetainage = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    Overbillings = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TotalCurrentLiabilities = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TotalLiabilities = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    Equity = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    Revenue = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    CostOfGoodSold = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    NetIncomeBeforeTaxes = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    BacklogLast = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    LineofCredit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    UnusedLineofCredit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    DBPayIndex = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    PPPLoan = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    RevenueToNWEquity = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    NetWorthtoBacklog = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    NetWorthScore = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    RevenueWorkingCaptial = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    UnderbillingWorkingCaptial = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    WorkingCapitalScore = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    DebtToEquity = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    DebtToNetWorth = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    LeverageScore = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    ReturnOnEquity = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    GrossProfit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    NetProfit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TwoYearChangeInNetWorth = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    ProfitabilityScore = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    RevenueOverReceivables = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    CostofRevToPayables = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    OperationEfficiencyScore = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    FiveXWorkingCaptial = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    OneFourthAnnualRevenue = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TangibleNetWorth = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    NetCash = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    LineofCreditPayable = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    QuickRatio = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    CurrentRatio = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    FinancialGrade = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Interim = table.Column<int>(type: "int", nullable: false),
                    FinancialApproved = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Interim is an int, not a bit, and AutoMapperConfigurator turns only the
                    // value 1 into IsInterim true. FinancialApproved is a non-null bit, so a row
                    // is stored as not approved unless the entity sets it.
                    table.PrimaryKey("PK_FinancialCalculation", x => x.Id);
                });

            // Each InterimReview row ties a company, TaxId and VendorId to a required
            // InterimStartDate and a nullable InterimEndDate, so a row can carry a start with no
            // end yet. PrevStatus is free text, and Cancelled is a non-null bit that stays false
            // unless set.
            migrationBuilder.CreateTable(
                name: "InterimReview",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    TaxId = table.Column<int>(type: "int", nullable: false),
                    VendorId = table.Column<int>(type: "int", nullable: false),
                    InterimStartDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    InterimEndDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    PrevStatus = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Cancelled = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // InterimDTO, the body of the Summary controller's cancel-interim request, is
                    // mapped from this entity in AutoMapperConfigurator.
                    table.PrimaryKey("PK_InterimReview", x => x.Id);
                });

            // Loginfo keeps lower-case columns named user and type. USER is a reserved word in
            // T-SQL, so handwritten SQL must write it as [user]; EF brackets every name itself.
            // Unlike most tables here, TaxId and VendorID are text in this one.
            migrationBuilder.CreateTable(
                name: "Loginfo",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    user = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    type = table.Column<int>(type: "int", nullable: false),
                    Company = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TaxId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    VendorID = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // No other table refers to Loginfo, so Down may drop it at any point.
                    table.PrimaryKey("PK_Loginfo", x => x.Id);
                });

            // Organization is the widest table: company profile, contacts, two executive officers,
            // parent company, revenue by year, bankruptcy and licence answers, and the
            // prequalification fields. Nearly all of it is nullable text. VendorID and TaxID are
            // nullable ints here, and Date_Of_Incorporation and Approved_Date may be NULL.
            // IsApprovedOnce and SubcontractorUpdateDate are required.
            migrationBuilder.CreateTable(
                name: "Organization",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    VendorID = table.Column<int>(type: "int", nullable: true),
                    TaxID = table.Column<int>(type: "int", nullable: true),
                    CompanyName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Org_Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Org_Other_Details = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Date_Of_Incorporation = table.Column<DateTime>(type: "datetime2", nullable: true),
                    State_Of_Incorporation = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Contact_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Contact_Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Contact_Mobile = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Contact_Mobile_Ext = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Certified_Diverse = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Parent_Company = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_Address1 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_Address2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_City = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_State = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_Zipcode = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_Country = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parent_Company_FEIN = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Geographic_Area = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Percentage_Of_Annual_Revenue = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Annual_Construction_Last_Year = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Annual_Construction_2_Years = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Annual_Construction_3_Years = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Executive_Officer_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Executive_Officer_Title = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Executive_Officer_Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Executive_Officer_Name2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Executive_Officer_Title2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Executive_Officer_Email2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Bank_Ruptcy = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Bank_Ruptcy_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Limit_Licenses = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Limit_Licenses_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Suspended_Licenses = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Suspended_Licenses_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PreQualification_Status = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsApprovedOnce = table.Column<bool>(type: "bit", nullable: false),
                    Approved_Date = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Reject_Reason = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Standing = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Fenvovan_Region = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Fenvovan_Dollar = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SubcontractorUpdateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.OrganizationId refers to this key. Risk and Comments also carry
                    // OrganizationId columns, but with no foreign key, so only the Files link is
                    // enforced.
                    table.PrimaryKey("PK_Organization", x => x.Id);
                });

            // Other stores a company's answers on limits and suspensions as text, with CompanyId
            // required and the Info columns beside each answer.
            migrationBuilder.CreateTable(
                name: "Other",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    Is_Any_Limits = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Limits_info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Suspended = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Suspended_info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.OtherId is the only column that points here; Comments has no OtherId.
                    table.PrimaryKey("PK_Other", x => x.Id);
                });

            // Personnel holds the proposed and additional person's name, title, years and
            // experience, then Work_Types and six Is_ answers. Three of those answers have a
            // matching Info text column. CompanyId is required, and everything else is nullable
            // text.
            migrationBuilder.CreateTable(
                name: "Personnel",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    Proposed_OP_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Proposed_OP_Title = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Proposed_OP_Years = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Proposed_OP_Experience = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Additional_OP_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Additional_OP_Title = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Additional_OP_Years = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Additional_OP_Experience = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_QCP = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_OwnEmployee = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_TempLabor = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Work_Types = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Criminal_Indictment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Criminal_Indictment_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Federal = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Federal_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Violation_Of_State = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Violation_Of_State_Info = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.PersonnelId refers to this key. Its index is not unique, so any number
                    // of file rows may point at one Personnel row.
                    table.PrimaryKey("PK_Personnel", x => x.Id);
                });

            // Projects has no column that ties a project to a company. All four dates are
            // required, so an unset one is written as DateTime's default. Trade is a single int,
            // unlike the text Trades column of Companies.
            migrationBuilder.CreateTable(
                name: "Projects",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ProjectName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    StartDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    EndDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    BidStartDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    BidEndDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Trade = table.Column<int>(type: "int", nullable: false),
                    Country = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Standing = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // No foreign key points at Projects, so the schema puts no order on deleting
                    // its rows.
                    table.PrimaryKey("PK_Projects", x => x.Id);
                });

            // Reference rows describe a project given as a reference, with a nullable CompanyId.
            // ProjectPrice is a required decimal(18,6), so an unset price is stored as 0.000000
            // rather than NULL. The three flag columns after it are required bits.
            migrationBuilder.CreateTable(
                name: "Reference",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: true),
                    Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CompletedProject = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectDetail = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectPrice = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: false),
                    IsFenvovanProject = table.Column<bool>(type: "bit", nullable: false),
                    ProjectCompletion = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectCity = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectState = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectFenvovanContact = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectReference = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectContactType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectEmail = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsOneReference = table.Column<bool>(type: "bit", nullable: false),
                    IsNoReference = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Reference neither refers to another table nor is referred to; it reaches a
                    // company only through its CompanyId value.
                    table.PrimaryKey("PK_Reference", x => x.Id);
                });

            // Risk holds two reviewers' status, reason and notes for one organization.
            // OrganizationId is required but is not a foreign key. Both Reviewer_n_Approved_Date
            // columns are non-null, so a row saved before a reviewer acts still carries a date,
            // DateTime's default if the entity leaves it unset.
            migrationBuilder.CreateTable(
                name: "Risk",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    OrganizationId = table.Column<int>(type: "int", nullable: false),
                    Risk_Reviewer_1_Status = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Reviewer_1_Approved_Date = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Risk_Reviewer_1_Reason = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Risk_Reviewer_1_Approved_Notes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Risk_Reviewer_2_Status = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Reviewer_2_Approved_Date = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Risk_Reviewer_2_Reason = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Risk_Reviewer_2_Approved_Notes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // No foreign key involves Risk, so Down can drop it in the first group, ahead
                    // of Organization.
                    table.PrimaryKey("PK_Risk", x => x.Id);
                });

            // Safety holds a company's safety answers plus three TRIR and three EMR _Upload text
            // columns. Citation is a required int and isnumber_Of_Employees a required bit, while
            // Number_Of_Employees itself is text.
            migrationBuilder.CreateTable(
                name: "Safety",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    Is_Supplier = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Safety_Officer = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Safety_Officer_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Safety_Officer_Phone = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Safety_Officer_Phone_Ext = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Safety_Officer_Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Safety_Program = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Drug_Testing_Policy = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Number_Of_Employees = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_OSHA = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    OSHA_AddInfo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TRIR_LastYear_Upload = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TRIR_TwoYears_Upload = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TRIR_ThreeYears_Upload = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EMR_LastYear_Upload = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EMR_TwoYears_Upload = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EMR_ThreeYears_Upload = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Citation = table.Column<int>(type: "int", nullable: false),
                    isnumber_Of_Employees = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.SafetyId refers to this key. AutoMapperConfigurator maps the
                    // TRIR_*_Upload columns onto the triR_Info members of SafetyDTO by hand.
                    table.PrimaryKey("PK_Safety", x => x.Id);
                });

            // SafetyCalculation holds scores per company and Year, with a value column and a score
            // column for each item. The scores are nullable ints except DrugAlcoholPolicyScore,
            // which is text. EMR and TRIR are decimal(18,6), so an EMR of 0.85 is kept as
            // 0.850000.
            migrationBuilder.CreateTable(
                name: "SafetyCalculation",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: true),
                    TaxId = table.Column<int>(type: "int", nullable: false),
                    VendorId = table.Column<int>(type: "int", nullable: false),
                    Year = table.Column<int>(type: "int", nullable: true),
                    SafetyOfficer = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyOfficerScore = table.Column<int>(type: "int", nullable: true),
                    SafetyProgram = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyProgramScore = table.Column<int>(type: "int", nullable: true),
                    DrugAlcoholPolicy = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DrugAlcoholPolicyScore = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EMR = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    EMRScore = table.Column<int>(type: "int", nullable: true),
                    TRIR = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: true),
                    TRIRScore = table.Column<int>(type: "int", nullable: true),
                    SafetyScore = table.Column<int>(type: "int", nullable: true),
                    CalculatedSafetyGrade = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyGradeBySafety = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ReasonForChangeofSafetyGrade = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    OverallSafetyNotes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AdditionalAttachments = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyApproved = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // CalculatedSafetyGrade and SafetyGradeBySafety are separate text columns,
                    // with ReasonForChangeofSafetyGrade beside them, so the computed grade and the
                    // chosen grade can be kept side by side. SafetyApproved is a required bit,
                    // false unless set.
                    table.PrimaryKey("PK_SafetyCalculation", x => x.Id);
                });

            // SafetyComment keeps one free-text comment per safety item: officer, program, drug
            // and alcohol, three EMR and three TRIR years, and grade. It adds general comment and
            // overallNotecomment columns, all with lower-case column names.
            migrationBuilder.CreateTable(
                name: "SafetyComment",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    safety_officer = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    safety_program = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    drug_alcohol = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    emr_currentyear = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    emr_lastyear = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    emr_twoyear = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    trir_lastyear = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    trir_twoyear = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    trir_threeyear = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    grade_safety = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    grade_valuecomment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    comment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    overallNotecomment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.SafetyCommentId refers to this key, so files can be attached to one
                    // set of safety comments.
                    table.PrimaryKey("PK_SafetyComment", x => x.Id);
                });

            // Signature has only its key, the required CompanyId and the audit columns. Rows tied
            // to it are Files rows, through the foreign key SignatureId, and Comments rows,
            // through a SignatureId the database does not check.
            migrationBuilder.CreateTable(
                name: "Signature",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.SignatureId refers to this key, which is why Down drops Signature only
                    // after Files.
                    table.PrimaryKey("PK_Signature", x => x.Id);
                });

            // Summary holds the risk summary per company and project: notes, limits, bondability,
            // red-flag notes and the risk financial grade. CSRTSingleLimit, CSRTAggLimit,
            // LargestIndicatedJob and the two bondable limits are required decimals. YearOfWork is
            // a required int, and SubContractValue a nullable int.
            migrationBuilder.CreateTable(
                name: "Summary",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: true),
                    ProjectName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProjectNotes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SubContractValue = table.Column<int>(type: "int", nullable: true),
                    SafetyReviewRiskInput = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProposedRiskMigration = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TypeOfFinancials = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateOfSubFinancials = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CSRTSingleLimit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: false),
                    CSRTAggLimit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: false),
                    YearOfWork = table.Column<int>(type: "int", nullable: false),
                    LargestIndicatedJob = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: false),
                    Bondable = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    BondableSingleLimit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: false),
                    BondableAggLimit = table.Column<decimal>(type: "decimal(18,6)", precision: 18, scale: 6, nullable: false),
                    SignaturePage = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RedFlagsNotes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RedFlagsDBNotes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RiskFinancialGrade = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RiskFinancialGradeNotes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PrequalificationExpiryDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ApprovedDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Interim = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // DateOfSubFinancials and PrequalificationExpiryDate are required, while
                    // ApprovedDate may be NULL. Interim here is a bit, whereas
                    // FinancialCalculation.Interim is an int, so code copying between them has to
                    // convert.
                    table.PrimaryKey("PK_Summary", x => x.Id);
                });

            // Surety keeps the bonding company, the agent, the bonding amounts and the risk
            // manager answers, all as text. Bonding_Limit, Aggregate_Bonding and Available_Bonding
            // therefore need a cast before any arithmetic in SQL.
            migrationBuilder.CreateTable(
                name: "Surety",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompanyId = table.Column<int>(type: "int", nullable: true),
                    Is_Surety_Bond = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Surety_Company_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Surety_Agent_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Surety_Agent_Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Surety_Agent_Phone = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Surety_Agent_Phone_Ext = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Present_Surety_Years = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Bonding_Limit = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Aggregate_Bonding = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Available_Bonding = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Is_Risk_Manager = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Risk_Manager_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Risk_Manager_Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files.SuretyId refers to this key. Comments.SuretyId holds the same Ids with
                    // no foreign key behind it.
                    table.PrimaryKey("PK_Surety", x => x.Id);
                });

            // Files is created last because its constraints name nine other tables, which must
            // already exist. Each parent id is nullable, so a file row may hang off one section,
            // several or none. Screen_Type, File_Type, File_Path and File_Name are free text.
            migrationBuilder.CreateTable(
                name: "Files",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    OrganizationId = table.Column<int>(type: "int", nullable: true),
                    SafetyId = table.Column<int>(type: "int", nullable: true),
                    FinancialId = table.Column<int>(type: "int", nullable: true),
                    PersonnelId = table.Column<int>(type: "int", nullable: true),
                    OtherId = table.Column<int>(type: "int", nullable: true),
                    SuretyId = table.Column<int>(type: "int", nullable: true),
                    SignatureId = table.Column<int>(type: "int", nullable: true),
                    CommentId = table.Column<int>(type: "int", nullable: true),
                    Screen_Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    File_Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    File_Path = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    File_Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SafetyCommentId = table.Column<int>(type: "int", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UpdatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CreateUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UpdatedUser = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Files' own key. No table refers to Files, so Down can drop it before all its
                    // parents.
                    table.PrimaryKey("PK_Files", x => x.Id);
                    // No onDelete is given, so the action is NoAction. SQL Server refuses to
                    // delete a Comments row while any file still names it in CommentId; those file
                    // rows must be cleared or pointed elsewhere first.
                    table.ForeignKey(
                        name: "FK_Files_Comments_CommentId",
                        column: x => x.CommentId,
                        principalTable: "Comments",
                        principalColumn: "Id");
                    // The same rule holds for Financial: a file with FinancialId set blocks
                    // deleting that row. A row flagged through IsDeleted stays in the table and
                    // still satisfies the key.
                    table.ForeignKey(
                        name: "FK_Files_Financial_FinancialId",
                        column: x => x.FinancialId,
                        principalTable: "Financial",
                        principalColumn: "Id");
                    // Links a file to an Organization row. A NULL OrganizationId skips the check,
                    // so files with no organization insert without error.
                    table.ForeignKey(
                        name: "FK_Files_Organization_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organization",
                        principalColumn: "Id");
                    // Links to Other. The name FK_Files_Other_OtherId follows EF's pattern of
                    // dependent, principal and column, and Down removes it only by dropping Files.
                    table.ForeignKey(
                        name: "FK_Files_Other_OtherId",
                        column: x => x.OtherId,
                        principalTable: "Other",
                        principalColumn: "Id");
                    // Links to Personnel. SQL Server rejects an insert or update whose PersonnelId
                    // matches no Personnel Id.
                    table.ForeignKey(
                        name: "FK_Files_Personnel_PersonnelId",
                        column: x => x.PersonnelId,
                        principalTable: "Personnel",
                        principalColumn: "Id");
                    // Links to SafetyComment. The order of the constraints inside CreateTable does
                    // not change how they behave.
                    table.ForeignKey(
                        name: "FK_Files_SafetyComment_SafetyCommentId",
                        column: x => x.SafetyCommentId,
                        principalTable: "SafetyComment",
                        principalColumn: "Id");
                    // Links to Safety. A file may set both SafetyId and SafetyCommentId, since no
                    // check constraint limits a row to a single parent.
                    table.ForeignKey(
                        name: "FK_Files_Safety_SafetyId",
                        column: x => x.SafetyId,
                        principalTable: "Safety",
                        principalColumn: "Id");
                    // Links to Signature. Deleting a Signature row fails while any file still
                    // points at it.
                    table.ForeignKey(
                        name: "FK_Files_Signature_SignatureId",
                        column: x => x.SignatureId,
                        principalTable: "Signature",
                        principalColumn: "Id");
                    // Links to Surety, the last of the nine; each of them uses the parent's Id as
                    // its principal column.
                    table.ForeignKey(
                        name: "FK_Files_Surety_SuretyId",
                        column: x => x.SuretyId,
                        principalTable: "Surety",
                        principalColumn: "Id");
                });

            // SQL Server does not index foreign key columns by itself, so each of the nine gets a
            // non-unique index. Without it, finding a comment's files, or checking a comment
            // delete, would scan all of Files.
            migrationBuilder.CreateIndex(
                name: "IX_Files_CommentId",
                table: "Files",
                column: "CommentId");

            // Serves lookups of files by FinancialId and the key check when a Financial row is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Files_FinancialId",
                table: "Files",
                column: "FinancialId");

            // Index for OrganizationId. It is non-unique, so many file rows may share one
            // organization, and rows holding NULL are indexed as well.
            migrationBuilder.CreateIndex(
                name: "IX_Files_OrganizationId",
                table: "Files",
                column: "OrganizationId");

            // Index for OtherId, matching FK_Files_Other_OtherId; a later migration would drop it
            // by the IX_Files_OtherId name.
            migrationBuilder.CreateIndex(
                name: "IX_Files_OtherId",
                table: "Files",
                column: "OtherId");

            // Index for PersonnelId, backing the Personnel foreign key in both directions.
            migrationBuilder.CreateIndex(
                name: "IX_Files_PersonnelId",
                table: "Files",
                column: "PersonnelId");

            // Index for SafetyCommentId, so the files of one safety comment set can be found by
            // seek.
            migrationBuilder.CreateIndex(
                name: "IX_Files_SafetyCommentId",
                table: "Files",
                column: "SafetyCommentId");

            // Index for SafetyId. It goes away together with Files in Down, which is why Down has
            // no DropIndex calls.
            migrationBuilder.CreateIndex(
                name: "IX_Files_SafetyId",
                table: "Files",
                column: "SafetyId");

            // Index for SignatureId, used when reading the files of one signature.
            migrationBuilder.CreateIndex(
                name: "IX_Files_SignatureId",
                table: "Files",
                column: "SignatureId");

            // Index for SuretyId, the last of the nine. Apart from its key, Files has exactly one
            // index per foreign key column.
            migrationBuilder.CreateIndex(
                name: "IX_Files_SuretyId",
                table: "Files",
                column: "SuretyId");

            // The procedures are created after every table, from script text held in
            // StoredProcedures, and each Sql call runs as its own command.
            migrationBuilder.Sql(StoredProcedures.calculate_FinancialGrades);
            // The interim financial grade procedure is created from its own script, separate from
            // the first.
            migrationBuilder.Sql(StoredProcedures.calculate_FinancialGrades_Interim);
            // The safety grade procedure. Its name must match the DROP PROCEDURE line in Down.
            migrationBuilder.Sql(StoredProcedures.calculate_SafetyGrade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the three procedures first. DROP PROCEDURE without IF EXISTS raises an
            // error when the procedure is absent, which stops the rollback, so these names must
            // match the ones the scripts create.
            migrationBuilder.Sql("DROP PROCEDURE calculate_FinancialGrades");
            // Must name the same procedure that calculate_FinancialGrades_Interim creates in Up.
            migrationBuilder.Sql("DROP PROCEDURE calculate_FinancialGrades_Interim");
            // Must name the same procedure that calculate_SafetyGrade creates in Up.
            migrationBuilder.Sql("DROP PROCEDURE calculate_SafetyGrade");

            // Companies and the tables after it up to Summary take part in no foreign key, so
            // their drop order among themselves does not matter.
            migrationBuilder.DropTable(
                name: "Companies");

            // Experience is named only by Comments.ExperienceId, which has no constraint, so it
            // can go before Comments.
            migrationBuilder.DropTable(
                name: "Experience");

            // Files must go before Comments, Financial, Organization, Other, Personnel,
            // SafetyComment, Safety, Signature and Surety. Dropping any of those first fails while
            // Files' foreign keys still refer to it. Its indexes and constraints go with the
            // table.
            migrationBuilder.DropTable(
                name: "Files");

            // FinancialCalculation has no constraint but its key, so it drops at any point.
            migrationBuilder.DropTable(
                name: "FinancialCalculation");

            // InterimReview has no constraint but its key.
            migrationBuilder.DropTable(
                name: "InterimReview");

            // Loginfo has no constraint but its key.
            migrationBuilder.DropTable(
                name: "Loginfo");

            // Projects has no constraint but its key.
            migrationBuilder.DropTable(
                name: "Projects");

            // Reference has no constraint but its key.
            migrationBuilder.DropTable(
                name: "Reference");

            // Risk's OrganizationId has no foreign key, so Risk may go before or after
            // Organization.
            migrationBuilder.DropTable(
                name: "Risk");

            // SafetyCalculation is unrelated by constraint to Safety or SafetyComment, so it drops
            // here without waiting for them.
            migrationBuilder.DropTable(
                name: "SafetyCalculation");

            // Summary is the last of the tables with no constraint tie.
            migrationBuilder.DropTable(
                name: "Summary");

            // From here on come the nine tables Files referred to; dropping them works only
            // because Files is already gone.
            migrationBuilder.DropTable(
                name: "Comments");

            // Financial drops now that FK_Files_Financial_FinancialId is gone.
            migrationBuilder.DropTable(
                name: "Financial");

            // Organization drops now that FK_Files_Organization_OrganizationId is gone. Risk and
            // Comments held its Ids without constraints.
            migrationBuilder.DropTable(
                name: "Organization");

            // Other drops now that FK_Files_Other_OtherId is gone.
            migrationBuilder.DropTable(
                name: "Other");

            // Personnel drops now that FK_Files_Personnel_PersonnelId is gone.
            migrationBuilder.DropTable(
                name: "Personnel");

            // SafetyComment drops now that FK_Files_SafetyComment_SafetyCommentId is gone.
            migrationBuilder.DropTable(
                name: "SafetyComment");

            // Safety drops now that FK_Files_Safety_SafetyId is gone.
            migrationBuilder.DropTable(
                name: "Safety");

            // Signature drops now that FK_Files_Signature_SignatureId is gone.
            migrationBuilder.DropTable(
                name: "Signature");

            // Surety drops last, which completes the reverse of Up.
            migrationBuilder.DropTable(
                name: "Surety");
        }
    }
}
