/*
 * Carries a company's registration details, primary contact and trade profile.
 */
using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Api.Models
{
    public class CompanyDTO
    {
   


       public int Id { get; set; }

       /// <summary>
       /// Only CompanyName is validated as required; every other string field may arrive null.
       /// </summary>
       [Required]
       public string CompanyName { get; set; }
       public string Country { get; set; }
       public string Address1 { get; set; }

       public string Address2 { get; set; }

       public string City { get; set; }

       public string State { get; set; }

       public string Zipcode { get; set; }

       public string FirstName { get; set; }

       public string LastName { get; set; }

       public string Email { get; set; }
       public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }

        public string Title { get; set; }

        public string Primary_Function { get; set; }

        /// <summary>
        /// These flags are ints rather than bools, so any integer is accepted and an omitted value
        /// binds as 0.
        /// </summary>
        public int Nonunion_Shop { get; set; }

        public int Union_Shop { get; set; }

        public int Prevailing_Wage { get; set; }
        public int Do_Not_Share { get; set; }
        public string Certification { get; set; }

        public string Trades { get; set; }

        public string Service_Area { get; set; }
        /// <summary>
        /// IsAutosave defaults to false when omitted.
        /// </summary>
        public bool IsAutosave { get; set; }

    }
}
