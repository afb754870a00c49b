/*
 * Entity row that calculate_FinancialGrades and calculate_FinancialGrades_Interim read and write.
 * The entered statement figures sit in the nullable decimals. The procedures pick rows by TaxId,
 * VendorId, FinancialYearEndDate and Interim, then fill the ratio, score and grade columns in that
 * order. A missing figure or a zero denominator leaves its ratio null, which then scores 0 points.
 */
using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One financial statement of a company (Interim 1 for an interim one); the ratios, scores and grade are filled by
    /// calculate_FinancialGrades and calculate_FinancialGrades_Interim.
    /// </summary>
    public class FinancialCalculation : BaseInfo
    {
        public int? CompanyId { get; set; }
        public int TaxId { get; set; }
        public int VendorId { get; set; }
        public DateTime FinancialYearEndDate { get; set; }
        public decimal? CashEquivalents { get; set; }
        public decimal? AccountsReceivableRetainage { get; set; }
        public decimal? MarketableSecurities { get; set; }
        public decimal? Underbillings { get; set; }
        public decimal? TotalCurrentAssets { get; set; }
        public decimal? IntagibleAssets { get; set; }
        public decimal? TotalAssets { get; set; }
        public decimal? AccountsPayableRetainage { get; set; }
        public decimal? Overbillings { get; set; }
        public decimal? TotalCurrentLiabilities { get; set; }
        public decimal? TotalLiabilities { get; set; }
        /// <summary>
        /// Equity feeds RevenueToNWEquity, DebtToEquity, ReturnOnEquity and TangibleNetWorth, and
        /// the yearly row from two years earlier is the base for TwoYearChangeInNetWorth. For
        /// example, Equity 1,100 against an earlier 1,000 gives 100 × 1100 / 1000 − 100 = 10, which
        /// scores 2.
        /// </summary>
        public decimal? Equity { get; set; }
        public decimal? Revenue { get; set; }
        public decimal? CostOfGoodSold { get; set; }
        public decimal? NetIncomeBeforeTaxes { get; set; }
        public decimal? BacklogLast { get; set; }
        public decimal? LineofCredit { get; set; }
        /// <summary>
        /// UnusedLineofCredit is computed, not entered: it is LineofCredit less
        /// LineofCreditPayable, with a null payable counted as 0.
        /// </summary>
        public decimal? UnusedLineofCredit { get; set; }
        public decimal? DBPayIndex { get; set; }
        public decimal? PPPLoan { get; set; }
        public decimal? RevenueToNWEquity { get; set; }
        public decimal? NetWorthtoBacklog { get; set; }
        /// <summary>
        /// A two-ratio score is the average of the points, so it is 0, 0.5, 1, 1.5 or 2. For
        /// example, RevenueToNWEquity 8 (2 points) and NetWorthtoBacklog 0.07 (1 point) give (2 +
        /// 1) / 2 = 1.5.
        /// </summary>
        public decimal? NetWorthScore { get; set; }
        public decimal? RevenueWorkingCaptial { get; set; }
        public decimal? UnderbillingWorkingCaptial { get; set; }
        public decimal? WorkingCapitalScore { get; set; }
        public decimal? DebtToEquity { get; set; }
        public decimal? DebtToNetWorth { get; set; }
        public decimal? LeverageScore { get; set; }
        public decimal? ReturnOnEquity { get; set; }
        public decimal? GrossProfit { get; set; }
        public decimal? NetProfit { get; set; }
        public decimal? TwoYearChangeInNetWorth { get; set; }
        /// <summary>
        /// ProfitabilityScore averages four ratios, so it moves in steps of 0.25.
        /// </summary>
        public decimal? ProfitabilityScore { get; set; }
        public decimal? RevenueOverReceivables { get; set; }
        public decimal? CostofRevToPayables { get; set; }
        public decimal? OperationEfficiencyScore { get; set; }
        public decimal? FiveXWorkingCaptial { get; set; }
        public decimal? OneFourthAnnualRevenue { get; set; }
        public decimal? TangibleNetWorth { get; set; }
        public decimal? NetCash { get; set; }
        public decimal? LineofCreditPayable { get; set; }
        public decimal? QuickRatio { get; set; }
        public decimal? CurrentRatio { get; set; }
        /// <summary>
        /// The grade comes from the sum of the five scores. For example, 2 + 1.5 + 2 + 1.25 + 1 =
        /// 7.75 is at least 6 but below 8, so the grade is B.
        /// </summary>
        public string FinancialGrade { get; set; }
        /// <summary>
        /// Interim is 0 for a yearly statement and 1 for an interim one. Only yearly, undeleted
        /// rows serve as the two-year-earlier Equity base.
        /// </summary>
        public int Interim { get; set; }
        public bool FinancialApproved { get; set; }
    }
}
