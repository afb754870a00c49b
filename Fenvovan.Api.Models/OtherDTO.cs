/*
 * Carries a company's answers on limits and suspensions, with project detail uploads and stored
 * file records.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class OtherDTO
    {

        public int Id { get; set; }

        [Required]
        public int CompanyId { get; set; }

        public string Is_Any_Limits { get; set; }

        public string Limits_info { get; set; }

        public string Is_Suspended { get; set; }

        public string Suspended_info { get; set; }

        /// <summary>
        /// Both collections are [NotMapped], so neither becomes an Entity Framework column or
        /// relation.
        /// </summary>
        [NotMapped]
        public List<Microsoft.AspNetCore.Http.IFormFile> Project_Details_Upload { get; set; }
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
    }
}
