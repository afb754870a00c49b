/*
 * Plain entity with no behavior: the contact and address fields are free text, and the shop, wage
 * and sharing answers are stored as ints.
 */
namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Sign-up details of a company.
    /// </summary>
    public class Company : BaseInfo
    {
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
        /// Nonunion_Shop, Union_Shop, Prevailing_Wage and Do_Not_Share are ints rather than bools,
        /// and nothing here limits them to 0 or 1.
        /// </summary>
        public int Nonunion_Shop { get; set; }
        public int Union_Shop { get; set; }
        public int Prevailing_Wage { get; set; }
        public int Do_Not_Share { get; set; }
        /// <summary>
        /// Certification, Trades and Service_Area each hold their answer as a single string.
        /// </summary>
        public string Certification { get; set; }
        public string Trades { get; set; }
        public string Service_Area { get; set; }
    }
}
