/*
 * Carries a company's personnel section: proposed and additional officer details, the Is_QCP
 * answer with its upload, workforce answers, legal disclosure answers, audit names and stored file
 * records.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class PersonnelDTO
    {

        public int Id { get; set; }

        [Required]
        public int CompanyId { get; set; }
        public string Proposed_OP_Name { get; set; }

        public string Proposed_OP_Title { get; set; }

        /// <summary>
        /// Years are strings, so they bind without numeric validation and may hold any text.
        /// </summary>
        public string Proposed_OP_Years { get; set; }

        public string Proposed_OP_Experience { get; set; }
        public string Additional_OP_Name { get; set; }

        public string Additional_OP_Title { get; set; }

        public string Additional_OP_Years { get; set; }

        public string Additional_OP_Experience { get; set; }
        public string Is_QCP { get; set; }

        /// <summary>
        /// [NotMapped] keeps the upload out of the Entity Framework model; it may be null or empty
        /// when no file is posted.
        /// </summary>
        [NotMapped]
        public List<Microsoft.AspNetCore.Http.IFormFile> QCP_Attachment { get; set; }

        public string Is_OwnEmployee { get; set; }

        public string Is_TempLabor { get; set; }

        public string Work_Types { get; set; }

        /// <summary>
        /// Each Is_ answer is a string paired with an _Info field for its detail; nothing in this
        /// class ties the two together.
        /// </summary>
        public string Is_Criminal_Indictment { get; set; }
        public string Criminal_Indictment_Info { get; set; }

        public string Is_Federal { get; set; }

        public string Federal_Info { get; set; }

        public string Is_Violation_Of_State { get; set; }

        public string Violation_Of_State_Info { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
    }
}
