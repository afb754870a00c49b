/*
 * Describes one stored file: the record it belongs to through OrganizationId and the optional
 * section ids, its screen and file type, and where it lives by path and name.
 */
using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Api.Models
{
    public class FilesDTO
    {
        public int Id { get; set; }

        /// <summary>
        /// [Required] on an int is met by any value, including the default 0 when the field is
        /// omitted.
        /// </summary>
        [Required]
        public int OrganizationId { get; set; }
        public int? SafetyId { get; set; }

        public int? FinancialId { get; set; }

        public int? PersonnelId { get; set; }

        public int? OtherId { get; set; }

        public int? SuretyId { get; set; }

        public int? SignatureId { get; set; }

        public string Screen_Type { get; set; }

        public string File_Type { get; set; }

        public string File_Path { get; set; }

        public string File_Name { get; set; }

        public bool IsDeleted { get; set; }

        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

     
    }
}
