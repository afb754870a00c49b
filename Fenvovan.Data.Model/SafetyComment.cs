/*
 * One row of reviewer comments per company, with a text field for each safety answer and year plus
 * overall notes. Its Files collection is joined through a SafetyCommentId key on Files, not
 * through CommentId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Reviewer comments on each safety answer of one company.
    /// </summary>
    public class SafetyComment : BaseInfo
    {
        public int CompanyId { get; set; }
        public string safety_officer { get; set; }
        public string safety_program { get; set; }
        public string drug_alcohol { get; set; }
        /// <summary>
        /// The emr_ fields cover the current year, last year and two years back; the trir_ fields
        /// cover last year, two years back and three years back.
        /// </summary>
        public string emr_currentyear { get; set; }
        public string emr_lastyear { get; set; }
        public string emr_twoyear { get; set; }
        public string trir_lastyear { get; set; }
        public string trir_twoyear { get; set; }
        public string trir_threeyear { get; set; }
        public string grade_safety { get; set; }
        public string grade_valuecomment { get; set; }
        public string comment { get; set; }
        public string overallNotecomment { get; set; }
        [ForeignKey("SafetyCommentId")]
        public ICollection<Files> Files { get; set; }
    }
}
