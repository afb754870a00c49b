/*
 * Holds one reviewer comment tied to a required CompanyId. Each nullable id points at the section
 * the comment is about, and the files collection is joined through Files.CommentId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// A reviewer comment on one section of a company, with its attachments.
    /// </summary>
    public class Comments : BaseInfo
    {
        public int CompanyId { get; set; }
        public int? OrganizationId { get; set; }
        public int? SafetyId { get; set; }
        public int? FinancialId { get; set; }
        public int? PersonnelId { get; set; }
        public int? ExperienceId { get; set; }
        public int? SuretyId { get; set; }
        public int? SignatureId { get; set; }
        public string Comment { get; set; }
        [ForeignKey("CommentId")]
        public ICollection<Files> files { get; set; }
    }
}
