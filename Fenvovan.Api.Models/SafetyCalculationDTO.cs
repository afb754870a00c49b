/*
 * Holds one safety evaluation for a company and year. It records answers with their scores, three
 * EMR and three TRIR values each with a score, an overall score, two grade strings, notes,
 * attachments, identifiers and audit fields.
 */
using System.ComponentModel.DataAnnotations;


namespace Fenvovan.Api.Models
{
    public class SafetyCalculationDTO
    {
        public int Id { get; set; }
        public int? CompanyId { get; set; }
        public int? Year { get; set; }
        public string? SafetyOfficer { get; set; }
        public int? SafetyOfficerScore { get; set; }
        public string? SafetyProgram { get; set; }
        public int? SafetyProgramScore { get; set; }
        public string? DrugAlcoholPolicy { get; set; }
        /// <summary>
        /// DrugAlcoholPolicyScore is a string, while the other component scores are int?, so any
        /// arithmetic over the scores must parse it first.
        /// </summary>
        public string? DrugAlcoholPolicyScore { get; set; }
        public decimal? EMR { get; set; }
        public decimal? EMR1 { get; set; }
        public decimal? EMR2 { get; set; }
        public int? EMRScore { get; set; }
        public decimal? TRIR { get; set; }
        public decimal? TRIR1 { get; set; }
        public decimal? TRIR2 { get; set; }
        public int? TRIRScore { get; set; }
        public int? SafetyScore { get; set; }
        public string? CalculatedSafetyGrade { get; set; }
        public string? SafetyGradeBySafety { get; set; }
        public string? ReasonForChangeofSafetyGrade { get; set; }
        public string? OverallSafetyNotes { get; set; }
        public string? AdditionalAttachments { get; set; }
        /// <summary>
        /// TaxId and VendorId are non-nullable, so they read as 0 when not supplied, unlike the
        /// nullable CompanyId and Year above.
        /// </summary>
        public int TaxId { get; set; }
        public int VendorId { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
    }
}
