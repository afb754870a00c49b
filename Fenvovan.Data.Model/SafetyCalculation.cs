/*
 * One row per company and year, updated by calculate_SafetyGrade for rows whose Year equals the
 * year of the date it is given. The answer and figure columns are inputs. The score columns are
 * written first, then summed into SafetyScore, and then graded.
 */
namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One year of a company's safety statement; the scores and the calculated grade are filled by calculate_SafetyGrade.
    /// </summary>
    public class SafetyCalculation : BaseInfo
    {
        public int? CompanyId { get; set; }
        public int TaxId { get; set; }
        public int VendorId { get; set; }
        public int? Year { get; set; }
        public string SafetyOfficer { get; set; }
        public int? SafetyOfficerScore { get; set; }
        public string SafetyProgram { get; set; }
        public int? SafetyProgramScore { get; set; }
        public string DrugAlcoholPolicy { get; set; }
        /// <summary>
        /// Unlike the other scores, DrugAlcoholPolicyScore is a string: the procedure writes '10'
        /// or '0' and casts it to int when it sums.
        /// </summary>
        public string DrugAlcoholPolicyScore { get; set; }
        public decimal? EMR { get; set; }
        public int? EMRScore { get; set; }
        /// <summary>
        /// This row's TRIR scores the next year's row, because TRIRScore reads the row for Year −
        /// 1. A year with no earlier row gets 0.
        /// </summary>
        public decimal? TRIR { get; set; }
        public int? TRIRScore { get; set; }
        /// <summary>
        /// For example, yes, yes, no, an EMR of 0.9 (30) and a prior-year TRIR of 2.0 (20) give 10
        /// + 10 + 0 + 30 + 20 = 70, which is grade B.
        /// </summary>
        public int? SafetyScore { get; set; }
        public string CalculatedSafetyGrade { get; set; }
        /// <summary>
        /// SafetyGradeBySafety is kept apart from CalculatedSafetyGrade; the procedure writes only
        /// the calculated grade.
        /// </summary>
        public string SafetyGradeBySafety { get; set; }
        public string ReasonForChangeofSafetyGrade { get; set; }
        public string OverallSafetyNotes { get; set; }
        public string AdditionalAttachments { get; set; }
        public bool SafetyApproved { get; set; }
    }
}
