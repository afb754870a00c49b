/*
 * Carries the same organization profile as OrganizationDTO with a narrower field set: one
 * executive officer, no region or dollar fields, no approval notes and no stored file records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;

namespace Fenvovan.Api.Models
{
    public class OrganizationDTO1
    {

        public int Id { get; set; }

        /// <summary>
        /// VendorID and TaxID are nullable, so either may be absent.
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
        /// [NotMapped] reaches across the blank line to the upload list; the uploaded files are
        /// bound from the request and are not a column.
        /// </summary>
        [NotMapped]

        public List<Microsoft.AspNetCore.Http.IFormFile> W9_Document_Attachment { get; set; }


        public string Geographic_Area { get; set; }

        public string Percentage_Of_Annual_Revenue { get; set; }

        /// <summary>
        /// These lowercase-initial names, as in OrganizationDTO, differ from Organization's
        /// Annual_Construction_... only by case.
        /// </summary>
        public string annual_Construction_Last_Year { get; set; }

        public string annual_Construction_2_Years { get; set; }

        public string annual_Construction_3_Years { get; set; }

        public string Executive_Officer_Name { get; set; }

        public string Executive_Officer_Title { get; set; }

        public string Executive_Officer_Email { get; set; }

        public string Is_Bank_Ruptcy { get; set; }

        public string Bank_Ruptcy_Info { get; set; }

        public string Is_Limit_Licenses { get; set; }

        public string Limit_Licenses_Info { get; set; }

        public string Is_Suspended_Licenses { get; set; }

        public string Suspended_Licenses_Info { get; set; }

        public string PreQualification_Status { get; set; }
        public bool IsApprovedOnce { get; set; }


        /// <summary>
        /// With no DisplayFormat attribute, this date renders in the current culture's default
        /// format, unlike OrganizationDTO.Approved_Date.
        /// </summary>
        public DateTime? Approved_Date { get; set; }

        public string Reject_Reason { get; set; }

        public string Standing { get; set; }

        /// <summary>
        /// The members from here to the end are [NotMapped] and kept out of the Entity Framework
        /// model; they are all strings and start null.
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
        public string Signature { get; set; }


        [NotMapped]
        public string OrganizationStatus { get; set; }
        [NotMapped]
        public string CreatedDate { get; set; }
        [NotMapped]
        public string UpdatedDate { get; set; }
        /// <summary>
        /// CreateUser and UpdatedUser are the audit names here, where OrganizationDTO uses
        /// CreatedBy and UpdatedBy, so they do not pair by name with that class's audit members.
        /// </summary>
        [NotMapped]
        public string CreateUser { get; set; }
     
        [NotMapped]
        public string UpdatedUser { get; set; }


    }
}
