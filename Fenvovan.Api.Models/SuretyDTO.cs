/*
 * Carries a company's surety bond answers: an Is_ flag, surety company and agent contacts, years
 * with the surety, and bonding limit, aggregate and available amounts. It also holds uploaded
 * surety files, risk manager details, stored file records and audit fields.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;

namespace Fenvovan.Api.Models
{
    public class SuretyDTO
    {
        public int Id { get; set; }
        [Required]
        public int CompanyId { get; set; }
        public string Is_Surety_Bond { get; set; }
        public string Surety_Company_Name { get; set; }
        public string Surety_Agent_Name { get; set; }
        public string Surety_Agent_Email { get; set; }
        public string Surety_Agent_Phone { get; set; }
        public string Surety_Agent_Phone_Ext { get; set; }
        public string Present_Surety_Years { get; set; }
        /// <summary>
        /// The bonding amounts are strings, so any numeric check or arithmetic must parse them
        /// first.
        /// </summary>
        public string Bonding_Limit { get; set; }
        public string Aggregate_Bonding { get; set; }
        public string Available_Bonding { get; set; }
        /// <summary>
        /// The uploads are IFormFile objects bound from the request, and [NotMapped] keeps them and
        /// Files out of entity mapping.
        /// </summary>
        [NotMapped]
        public List<IFormFile> Surety_Upload { get; set; }
        public string Is_Risk_Manager { get; set; }
        public string Risk_Manager_Name { get; set; }
        public string Risk_Manager_Email { get; set; }
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

    }
}
