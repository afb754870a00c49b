/*
 * Carries a company's signature upload as an IFormFile list, an autosave flag, stored file records
 * and audit fields.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class SignatureDTO
    {
        public int Id { get; set; }
        [Required]
        public int CompanyId { get; set; }

        /// <summary>
        /// [NotMapped] excludes both the upload list and Files from entity column mapping.
        /// </summary>
        [NotMapped]
        public List<IFormFile> Signature_Upload { get; set; }
       
        public bool IsAutosave { get; set; }
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

    }
}
