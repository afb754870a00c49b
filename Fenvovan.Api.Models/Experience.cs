/*
 * Describes a company's past projects: ExperienceDTO holds one project entry plus a collection of
 * ExperienceLineDTO1 items that each repeat the same project fields, so several projects can
 * travel in one request.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class ExperienceDTO
    {

        public int Id { get; set; }

        [Required]
        public int CompanyId { get; set; }
        public string Type { get; set; }
        public string ProjectName { get; set; }

        public string IsOwner { get; set; }

        public string ContractPrice { get; set; }
        /// <summary>
        /// Non-nullable, so an omitted completion date binds as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CompletionDate { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Is_Company_Failed { get; set; }

        public string Company_Failed_Info { get; set; }
        public string Is_Officer_Failed { get; set; }

        public string Officer_Failed_Info { get; set; }

      /// <summary>
      /// IsAutosave and IsCompleted both default to false, so a request that omits them reads as
      /// neither.
      /// </summary>
      public bool IsAutosave { get; set; }

        public bool IsCompleted { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }
        /// <summary>
        /// [NotMapped] keeps the line collection out of the Entity Framework model; it may be null
        /// when the request sends no lines.
        /// </summary>
        [NotMapped]
        public ICollection<ExperienceLineDTO1> ExperienceLineDTO { get; set; }
    }

    /// <summary>
    /// Holds the same fields as ExperienceDTO except the line collection, so a line cannot nest
    /// further lines.
    /// </summary>
    public class ExperienceLineDTO1
    {

        public int Id { get; set; }

        [Required]
        public int CompanyId { get; set; }
        public string Type { get; set; }
        public string ProjectName { get; set; }

        public string IsOwner { get; set; }

        public string ContractPrice { get; set; }
        public DateTime CompletionDate { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Is_Company_Failed { get; set; }

        public string Company_Failed_Info { get; set; }
        public string Is_Officer_Failed { get; set; }

        public string Officer_Failed_Info { get; set; }

        public bool IsAutosave { get; set; }

        public bool IsCompleted { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }
    }
}
