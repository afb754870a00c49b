/*
 * Carries a company's organization profile: identity and incorporation, contact, parent company,
 * revenue, officers and disclosure answers, plus prequalification state. Its stored fields line up
 * with Organization's, and the [NotMapped] members add section texts, status, notes, audit fields,
 * uploads and stored file records that are not Entity Framework columns.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Api.Models
{
    public class OrganizationDTO
    {

        public int Id { get; set; }

        /// <summary>
        /// VendorID and TaxID are nullable ints, the same type as Organization's int? properties,
        /// so either may be absent.
        /// </summary>
        public Nullable<int> VendorID { get; set; }

        public Nullable<int> TaxID { get; set; }

        public string CompanyName { get; set; }

        public string Org_Type { get; set; }

        public string Org_Other_Details { get; set; }

        public DateTime? Date_Of_Incorporation { get; set; }

        public string State_Of_Incorporation { get; set; }

        public string Contact_Name { get; set; }

        public string Contact_Email { get; set; }

        public string Contact_Mobile { get; set; }
        public string Contact_Mobile_Ext { get; set; }

        public string Is_Certified_Diverse { get; set; }

        public string Is_Parent_Company { get; set; }

        public string Parent_Company_Name { get; set; }
        public string Parent_Company_Address1 { get; set; }
        public string Parent_Company_Address2 { get; set; }
        public string Parent_Company_City { get; set; }
        public string Parent_Company_State { get; set; }
        public string Parent_Company_Zipcode { get; set; }
        public string Parent_Company_Country { get; set; }

        public string Parent_Company_FEIN { get; set; }
        /// <summary>
        /// [NotMapped] applies to the W9 upload list below despite the blank line; the files are
        /// bound from the request, not stored as a column.
        /// </summary>
        [NotMapped]

        public List<Microsoft.AspNetCore.Http.IFormFile> W9_Document_Attachment { get; set; }


        public string Geographic_Area { get; set; }

        public string Percentage_Of_Annual_Revenue { get; set; }

        /// <summary>
        /// These three names start with a lowercase letter while Organization spells them
        /// Annual_Construction_..., so the names match only when compared without regard to case.
        /// </summary>
        public string annual_Construction_Last_Year { get; set; }

        public string annual_Construction_2_Years { get; set; }

        public string annual_Construction_3_Years { get; set; }

        public string Executive_Officer_Name { get; set; }

        public string Executive_Officer_Title { get; set; }

        public string Executive_Officer_Email { get; set; }

        /// <summary>
        /// The second officer's fields also exist on Organization but not on OrganizationDTO1.
        /// </summary>
        public string Executive_Officer_Name2 { get; set; }

        public string Executive_Officer_Title2 { get; set; }

        public string Executive_Officer_Email2 { get; set; }

        public string Is_Bank_Ruptcy { get; set; }

        public string Bank_Ruptcy_Info { get; set; }

        public string Is_Limit_Licenses { get; set; }

        public string Limit_Licenses_Info { get; set; }

        public string Is_Suspended_Licenses { get; set; }

        public string Suspended_Licenses_Info { get; set; }

        public string PreQualification_Status { get; set; }
        public bool IsApprovedOnce { get; set; }


      /// <summary>
      /// [DisplayFormat] shapes how the date is rendered, day then month as two digits each and a
      /// four-digit year; it does not change how a posted date is parsed.
      /// </summary>
      [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? Approved_Date { get; set; }


        public string Reject_Reason { get; set; }

        public string Standing { get; set; }

        public string Fenvovan_Region { get; set; }

        public string Fenvovan_Dollar { get; set; }


        /// <summary>
        /// Each [NotMapped] member from here on is left out of the Entity Framework model; the
        /// section members are plain strings, not section objects.
        /// </summary>
        [NotMapped]
        public string User_Type { get; set; }
        [NotMapped]
        public string Safety { get; set; }
        [NotMapped]
        public string Experience { get; set; }
        [NotMapped]
        public string Finance { get; set; }
        [NotMapped]
        public string personnel { get; set; }
        [NotMapped]
        public string Surity { get; set; }
        [NotMapped]
        public string Reference { get; set; }
        [NotMapped]
        public string Other { get; set; }


        [NotMapped]
        public string OrganizationStatus { get; set; }
        [NotMapped]
        public string Signature { get; set; }
        [NotMapped]
        public string Approved_Notes { get; set; }
        /// <summary>
        /// CreatedDate and UpdatedDate are strings here, so any date arrives already formatted as
        /// text.
        /// </summary>
        [NotMapped]
        public string CreatedDate { get; set; }
        [NotMapped]
        public string UpdatedDate { get; set; }
        [NotMapped]

        public string CreatedBy { get; set; }
        [NotMapped]
        public string UpdatedBy { get; set; }

       
        [NotMapped]
        public virtual ICollection<FilesDTO> Files { get; set; }
    }
}
