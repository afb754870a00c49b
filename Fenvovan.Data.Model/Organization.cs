/*
 * Defines the stored organization entity. Its properties line up with OrganizationDTO's profile
 * fields, the [NotMapped] members are kept out of the Entity Framework model, and Files is a
 * relation to stored file rows keyed by their OrganizationId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Organization profile of a subcontractor. The [NotMapped] members carry the section states that the
    /// status screens compute; they are never stored.
    /// </summary>
    public class Organization : BaseInfo
    {
        /// <summary>
        /// VendorID and TaxID are int? here, while AuthenticateResponse and LoginfoDTO carry these
        /// ids as strings and FinancialCalculationDTO as int, so moving values between them needs
        /// conversion.
        /// </summary>
        public int? VendorID { get; set; }
        public int? TaxID { get; set; }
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
        public string Geographic_Area { get; set; }
        public string Percentage_Of_Annual_Revenue { get; set; }
        /// <summary>
        /// These three are capitalized here but start lowercase on both API DTOs.
        /// </summary>
        public string Annual_Construction_Last_Year { get; set; }
        public string Annual_Construction_2_Years { get; set; }
        public string Annual_Construction_3_Years { get; set; }
        public string Executive_Officer_Name { get; set; }
        public string Executive_Officer_Title { get; set; }
        public string Executive_Officer_Email { get; set; }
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
        /// Nullable, so the date can be absent; IsApprovedOnce is a separate flag, and nothing in
        /// this class keeps the two consistent.
        /// </summary>
        public DateTime? Approved_Date { get; set; }
        public string Reject_Reason { get; set; }
        public string Standing { get; set; }
        public string Fenvovan_Region { get; set; }
        public string Fenvovan_Dollar { get; set; }
        /// <summary>
        /// SubcontractorUpdateDate is non-nullable and appears on neither API DTO; left unset it is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime SubcontractorUpdateDate { get; set; }
        /// <summary>
        /// Each of these starts null on an entity read from the database, so code that shows them
        /// must set them first.
        /// </summary>
        [NotMapped]
        public string OrganizationStatus { get; set; }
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
        /// <summary>
        /// [ForeignKey] on a collection names the property on the Files type that holds the key, so
        /// each related file row links through its OrganizationId; unlike the DTOs' Files, this
        /// collection is not marked [NotMapped].
        /// </summary>
        [ForeignKey("OrganizationId")]
        public ICollection<Files> Files { get; set; }
    }
}
