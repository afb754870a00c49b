/*
 * Builds the organization form as a dictionary and posts it, with any files, to create a company,
 * returning the new id.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Fenvovan.Tests
{
    /// <summary>
    /// An organization profile posted as the form the subcontractor fills in, every field that the
    /// section status asks for answered.
    /// </summary>
    public static class Organizations
    {
        /// <summary>
        /// A new dictionary is built on every call, so a test may blank or change a field without
        /// affecting any other test; vendor id, tax id and company name are the only parts that
        /// vary.
        /// </summary>
        public static Dictionary<string, string> Profile(int vendorId, int taxId, string name) => new Dictionary<string, string>
        {
            ["VendorID"] = vendorId.ToString(),
            ["TaxID"] = taxId.ToString(),
            ["CompanyName"] = name,
            ["Org_Type"] = "Corporation",
            ["Date_Of_Incorporation"] = "2001-05-04",
            ["Contact_Name"] = "Nina Ostrow",
            ["Contact_Email"] = "nina@northwind.example.com",
            ["Contact_Mobile"] = "555-0101",
            ["Is_Parent_Company"] = "no",
            ["Fenvovan_Region"] = "North",
            ["Fenvovan_Dollar"] = "5M",
            ["Percentage_Of_Annual_Revenue"] = "40",
            ["Executive_Officer_Name"] = "Ada North",
            ["Executive_Officer_Title"] = "CEO",
            ["Executive_Officer_Email"] = "ada@northwind.example.com",
            ["Is_Bank_Ruptcy"] = "no",
            ["Is_Limit_Licenses"] = "no",
            ["Is_Suspended_Licenses"] = "no",
            ["PreQualification_Status"] = "To complete prequalification",
            ["CreatedBy"] = "Nina"
        };

        /// <summary>
        /// Posts the profile as a form together with any files, each tuple giving the form field,
        /// the file name and the text content, and returns the id from the reply. With no files
        /// passed, only the profile is sent.
        /// </summary>
        public static async Task<int> Create(HttpClient client, Dictionary<string, string> profile, params (string Field, string Name, string Content)[] files)
        {
            var created = await Api.Json(await client.PostAsync("/api/Organization", Api.Form(profile, files)));
            return created.GetProperty("id").GetInt32();
        }
    }
}
