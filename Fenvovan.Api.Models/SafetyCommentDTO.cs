/*
 * Holds free-text comments on a company's safety answers: officer, program, drug and alcohol
 * policy, three years each of EMR and TRIR, grade, and overall notes. It also carries attached
 * file records and audit fields.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class SafetyCommentDTO
    {
        public int Id { get; set; }
        [Required]
        public int CompanyId { get; set; }
        public string safety_officer { get; set; }
        public string safety_program { get; set; }
        public string drug_alcohol { get; set; }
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
        /// <summary>
        /// [NotMapped] keeps the Files collection out of Entity Framework column mapping when this
        /// type is used as an entity.
        /// </summary>
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
    }
}
