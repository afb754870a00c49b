/*
 * Identifies a company by id, tax id and vendor id, with who last modified it.
 */
namespace Fenvovan.Api.Models
{
    public class InterimDTO
    {
        public int Id { get; set; }

        public int CompanyID { get; set; }

        public int TaxId { get; set; }

        public int VendorId { get; set; }

        public string ModifiedBy { get; set; }

    }
}
