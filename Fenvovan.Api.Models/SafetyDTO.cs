/*
 * Carries a company's safety questionnaire. Its Is_ answers are held as strings, alongside safety
 * officer contact details and uploaded program, policy, OSHA and EMR verification files as
 * IFormFile lists. It also holds TRIR and EMR values as strings, a citation count, autosave and
 * completed flags, and stored file records.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;

namespace Fenvovan.Api.Models
{
    public class SafetyDTO
    {
        public int Id { get; set; }
        [Required]
        public int CompanyId { get; set; }
        public string Is_Supplier { get; set; }
        public string Is_Safety_Officer { get; set; }
        public string Safety_Officer_Name { get; set; }
        public string Safety_Officer_Phone { get; set; }
        public string Safety_Officer_Phone_Ext { get; set; }
        public string Safety_Officer_Email { get; set; }
        public string Is_Safety_Program { get; set; }
        /// <summary>
        /// Safety_Program_Upload and Drug_Testing_Upload carry no [NotMapped] attribute, unlike the
        /// other upload lists here.
        /// </summary>
        public List<IFormFile> Safety_Program_Upload { get; set; }
        public string Is_Drug_Testing_Policy { get; set; }
        public List<IFormFile> Drug_Testing_Upload { get; set; }
        public string Number_Of_Employees { get; set; }
        [NotMapped]
        public List<IFormFile> OSHA_LastYear_Upload { get; set; }
        [NotMapped]
        public List<IFormFile> OSHA_TwoYears_Upload { get; set; }
        [NotMapped]
        public List<IFormFile> OSHA_ThreeYears_Upload { get; set; }
        public string Is_OSHA { get; set; }
        public string OSHA_AddInfo { get; set; }
        public string TriR_Info_LastYear { get; set; }
        public string triR_Info_TwoYears { get; set; }
        public string triR_Info_ThreeYears { get; set; }
        /// <summary>
        /// Despite the Upload suffix, these three EMR members are strings, not file lists.
        /// </summary>
        public string EMR_LastYear_Upload { get; set; }
        public string EMR_TwoYears_Upload { get; set; }
        public string EMR_ThreeYears_Upload { get; set; }
        /// <summary>
        /// This bool sits beside the string Number_Of_Employees and is a separate value from it.
        /// </summary>
        public bool isnumber_Of_Employees { get; set; }
        public int Citation { get; set; }
        [NotMapped]
        public List<IFormFile> EMR_Verification_Upload { get; set; }
        /// <summary>
        /// Both flags are plain bools, so they read as false when not posted.
        /// </summary>
        public bool IsAutosave { get; set; }
        public bool IsCompleted { get; set; }
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

    }
    
}
