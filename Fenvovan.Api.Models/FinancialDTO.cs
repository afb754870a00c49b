/*
 * Carries a company's financial section: CPA answers, uploaded statements, credit and bank contact
 * details, progress flags, audit names and stored file records.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class FinancialDTO
    {

        public int Id { get; set; }

        [Required]
        public int CompanyId { get; set; }
        public string Is_Independent_CPA { get; set; }

        public string Is_CPA { get; set; }

        /// <summary>
        /// [NotMapped] keeps these upload lists out of the Entity Framework model; each may be null
        /// or empty when no file of that kind is posted.
        /// </summary>
        [NotMapped]
        public List<Microsoft.AspNetCore.Http.IFormFile> Internal_Balance_Upload { get; set; }

        [NotMapped]
        public List<Microsoft.AspNetCore.Http.IFormFile> Internal_Profit_Upload { get; set; }

        [NotMapped]
        public List<Microsoft.AspNetCore.Http.IFormFile> WIP_Upload { get; set; }

        public List<Microsoft.AspNetCore.Http.IFormFile> cpa_auditReviewed { get; set; }

        /// <summary>
        /// Credit amounts are strings, so no numeric check happens when they are bound.
        /// </summary>
        public string IS_Extended_Credit { get; set; }

        public string Appr_CreditValue { get; set; }
        public string Appr_CreditValue_Used { get; set; }

        public string Bank_Name { get; set; }

        public string Bank_Contact_Personnnel { get; set; }

        public string Bank_Contact_email { get; set; }
        public string Bank_Contact_phone { get; set; }

        public string Bank_Contact_phone_Ext { get; set; }
        public bool IsAutosave { get; set; }

        public bool IsCompleted { get; set; }

        /// <summary>
        /// Files holds stored file records, while the IFormFile lists hold content arriving with
        /// the request.
        /// </summary>
        public virtual ICollection<FilesDTO> Files { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }
    }
}
