/*
 * Both classes sit in the global namespace. SummaryDTO wraps a SummaryDto in its Summary property
 * and adds grades, limits and financial figures beside it, so the two travel together as one
 * object.
 */
using System;

/// <summary>
/// SummaryDTO and SummaryDto differ only in letter case, which C# treats as distinct names.
/// </summary>
public class SummaryDTO
{
    
    /// <summary>
    /// Null until assigned, so reading its members without a check throws NullReferenceException.
    /// </summary>
    public SummaryDto Summary { get; set; }

    public string WorkTypes { get; set; }

    public string SafetyGradeCalculated { get; set; }

    public string SafetyGradeSelected { get; set; }

    public string SafetyReviewNotes { get; set; }

    public string FinancialGrade { get; set; }

    /// <summary>
    /// These figures are decimal?, so a missing value stays null rather than 0.
    /// </summary>
    public decimal? PrevCSRT { get; set; }

    public decimal? PrevCSRTAggLimit { get; set; }

    public string SizeOfWork { get; set; }

    public decimal? CashOnHand { get; set; }

    public decimal? WorkCapital { get; set; }

    public decimal? NetIncome { get; set; }

    public decimal? QuarterOfAnnualRevenue { get; set; }

    public decimal? NetWorth { get; set; }

    public decimal? UnusedLOC { get; set; }

    public decimal? UnusedLOCPercentage { get; set; }

    public decimal? NetCashPercentage { get; set; }

    public decimal? Underbilling { get; set; }

    public decimal? PPPLoan { get; set; }

    public decimal? PayDex { get; set; }

    public string CreatedBy { get; set; }
    public string UpdatedBy { get; set; }
}

public class SummaryDto
{

    public int Id { get; set; }

    public int? CompanyId { get; set; }

    public string ProjectName { get; set; }

    public string ProjectNotes { get; set; }

    public int? SubContractValue { get; set; }

    public string GradeChangeNotes { get; set; }

    public string SafetyReviewRiskInput { get; set; }

    public string ProposedRiskMigration { get; set; }

    public string TypeOfFinancials { get; set; }

    public DateTime? DateOfSubFinancials { get; set; }

    /// <summary>
    /// Limits and amounts in SummaryDto are non-nullable decimals, so an unset value reads as 0,
    /// unlike the decimal? figures on SummaryDTO.
    /// </summary>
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

    /// <summary>
    /// Non-nullable: an unset expiry date is DateTime.MinValue, while ApprovedDate below stays
    /// null.
    /// </summary>
    public DateTime PrequalificationExpiryDate { get; set; }

    public DateTime? ApprovedDate { get; set; }

    public bool Interim { get; set; }
    public string CreatedBy { get; set; }
    public string UpdatedBy { get; set; }

}
