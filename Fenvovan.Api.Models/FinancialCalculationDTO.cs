/*
 * Holds one year's financial figures for a company together with ratios and scores derived from
 * them. Balance-sheet and profit-and-loss inputs sit in their own regions; the calculations region
 * mixes inputs such as backlog and line of credit with derived values grouped by scored area, and
 * FinancialGrade holds a grade as text.
 */
using System;

namespace Fenvovan.Api.Models
{
    public class FinancialCalculationDTO
    {
        public int Id { get; set; }
       
        /// <summary>
        /// TaxId and VendorId are ints here, while AuthenticateResponse and LoginfoDTO carry them
        /// as strings, so values moving between these types need converting.
        /// </summary>
        public int TaxId { get; set; }

        public int VendorId { get; set; }

        public string YearStr { get; set; }

        /// <summary>
        /// isDataAvailable defaults to false, so a record built without setting it reads as having
        /// no data.
        /// </summary>
        public Boolean isDataAvailable { get; set; }
        public int? CompanyId { get; set; }

        #region Balance sheet 
        /// <summary>
        /// Non-nullable: an unset year-end date is DateTime.MinValue, not null.
        /// </summary>
        public DateTime FinancialYearEndDate { get; set; }

        /// <summary>
        /// Every money and ratio field is decimal?, so a figure never supplied stays null instead
        /// of reading as 0, and lifted arithmetic on it yields null; for example Revenue 1000
        /// divided by a null Equity gives null rather than throwing.
        /// </summary>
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
        public decimal? Equity { get; set; }
        #endregion Balance sheet 

        #region Profit and loss
        public decimal? Revenue { get; set; }
        public decimal? CostOfGoodSold { get; set; }
        public decimal? NetIncomeBeforeTaxes { get; set; }
        #endregion Profit and loss

        #region calculations
        public decimal? BacklogLast { get; set; }
        public decimal? LineofCredit { get; set; }
        public decimal? UnusedLineofCredit { get; set; }
        
        public decimal? DBPayIndex { get; set; }
        public decimal? PPPLoan { get; set; }

        //net worth derived fields
        public decimal? RevenueToNWEquity { get; set; }
        public decimal? NetWorthtoBacklog { get; set; }
        public decimal? NetWorthScore { get; set; }

        //working captial derived fields
        public decimal? RevenueWorkingCaptial { get; set; }
        public decimal? UnderbillingWorkingCaptial { get; set; }
        public decimal? WorkingCapitalScore { get; set; }

        //leverage derived fields
        public decimal? DebtToEquity { get; set; }
        public decimal? DebtToNetWorth { get; set; }
        public decimal? LeverageScore { get; set; }

        //profitability derived fields
        public decimal? ReturnOnEquity { get; set; }
        public decimal? GrossProfit { get; set; }
        public decimal? NetProfit { get; set; }
        public decimal? TwoYearChangeInNetWorth { get; set; }
        public decimal? ProfitabilityScore { get; set; }

        //operation efficiency
        public decimal? RevenueOverReceivables { get; set; }
        public decimal? CostofRevToPayables { get; set; }
        public decimal? OperationEfficiencyScore { get; set; }



        public decimal? FiveXWorkingCaptial { get; set; }

        public decimal? OneFourthAnnualRevenue { get; set; }

        //Calculations
        public decimal? TangibleNetWorth { get; set; }

        public decimal? NetCash { get; set; }

        public decimal? LineofCreditPayable { get; set; }

        public decimal? QuickRatio { get; set; }

        public decimal? CurrentRatio { get; set; }

        #endregion calculations
        public string FinancialGrade { get; set; }

        /// <summary>
        /// IsInterim defaults to false when not set.
        /// </summary>
        public bool IsInterim { get; set; }


        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }
    }
}
