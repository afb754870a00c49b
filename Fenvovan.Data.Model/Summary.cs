/*
 * Entity of one risk review summary. The limits and amounts are non-nullable decimals, while
 * CompanyId, SubContractValue and ApprovedDate may be null.
 */
using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// The risk review summary of a company; Interim marks the summary of an interim review.
    /// </summary>
    public class Summary : BaseInfo
    {
        public int? CompanyId { get; set; }
        public string ProjectName { get; set; }
        public string ProjectNotes { get; set; }
        /// <summary>
        /// SubContractValue is a nullable int, so it holds whole amounts only, while the limits
        /// below are decimals.
        /// </summary>
        public int? SubContractValue { get; set; }
        public string SafetyReviewRiskInput { get; set; }
        public string ProposedRiskMigration { get; set; }
        public string TypeOfFinancials { get; set; }
        /// <summary>
        /// DateOfSubFinancials and PrequalificationExpiryDate are non-nullable and hold
        /// DateTime.MinValue until set. ApprovedDate is nullable, and null means no date has been
        /// recorded.
        /// </summary>
        public DateTime DateOfSubFinancials { get; set; }
        public decimal CSRTSingleLimit { get; set; }
        public decimal CSRTAggLimit { get; set; }
        public int YearOfWork { get; set; }
        public decimal LargestIndicatedJob { get; set; }
        public string Bondable { get; set; }
        public decimal BondableSingleLimit { get; set; }
        public decimal BondableAggLimit { get; set; }
        public string SignaturePage { get; set; }
        public string RedFlagsNotes { get; set; }
        public string RedFlagsDBNotes { get; set; }
        public string RiskFinancialGrade { get; set; }
        public string RiskFinancialGradeNotes { get; set; }
        public DateTime PrequalificationExpiryDate { get; set; }
        public DateTime? ApprovedDate { get; set; }
        /// <summary>
        /// Interim is a bool here but an int, 0 or 1, on FinancialCalculation.
        /// </summary>
        public bool Interim { get; set; }
    }
}
