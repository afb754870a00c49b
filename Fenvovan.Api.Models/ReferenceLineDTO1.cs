/*
 * Holds the same project reference fields as ReferenceDTO, but without the two boolean flags and
 * with a non-nullable CompanyId.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Api.Models
{
    public class ReferenceLineDTO1
    {
        public int Id { get; set; }
        /// <summary>
        /// As a non-nullable int, an omitted CompanyId binds as 0, which [Required] accepts, since
        /// it only rejects null.
        /// </summary>
        [Required]
        public int CompanyId { get; set; }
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
    }
}
