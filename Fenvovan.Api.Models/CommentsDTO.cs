/*
 * Carries one comment on a company record, optionally tied to a section through one of the
 * nullable ids, together with files uploaded with it and stored file records.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class CommentsDTO
    {

        public int Id { get; set; }
        [Required]
        public int CompanyId { get; set; }

        public int? OrganizationId { get; set; }

        public int? SafetyId { get; set; }

        public int? FinancialId { get; set; }

        public int? PersonnelId { get; set; }

        public int? ExperienceId { get; set; }

        public int? SuretyId { get; set; }

        public int? SignatureId { get; set; }
        public string Comment { get; set; }

        public bool IsDeleted { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>
        /// [NotMapped] keeps the uploaded files out of the Entity Framework model; they are bound
        /// from the request and are not stored as a column.
        /// </summary>
        [NotMapped]
        public List<IFormFile> Attachment { get; set; }

        public virtual ICollection<FilesDTO> files { get; set; }
    }
}
