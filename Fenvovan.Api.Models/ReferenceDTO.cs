/*
 * Carries one project reference for a company, with project, price, location, contact and audit
 * fields and two boolean flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Api.Models
{
    public class ReferenceDTO
    {
        public int Id { get; set; }
        /// <summary>
        /// Because CompanyId is nullable, [Required] makes model validation reject a request that
        /// omits it or sends null.
        /// </summary>
        [Required]
        public int? CompanyId { get; set; }
        public string Type { get; set; }
        public string CompletedProject { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDetail { get; set; }
        public decimal ProjectPrice { get; set; }
        public bool IsFenvovanProject { get; set; }
        public string ProjectCompletion { get; set; }
        public string ProjectCity { get; set; }
        public string ProjectState { get; set; }
        public string ProjectFenvovanContact { get; set; }
        public string ProjectReference { get; set; }
        public string ProjectContactType { get; set; }
        public string ProjectEmail { get; set; }

        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

        /// <summary>
        /// Both flags are plain bools, so they read as false when absent from the input.
        /// </summary>
        public bool IsOneReference { get; set; }
        public bool IsNoReference { get; set; }
    }
}
