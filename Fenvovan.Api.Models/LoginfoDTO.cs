/*
 * Describes one logged event: when it was created and updated and by whom, its MessageType, and
 * the tax id, company and vendor it concerns; AuthenticateResponse carries a list of these.
 */
using System;

namespace Fenvovan.Api.Models
{
    public class LoginfoDTO
    {
        public int Id { get; set; }

        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }

        public string CreateUser { get; set; }

        public string UpdatedUser { get; set; }

        public string user { get; set; }
        public Data.Model.MessageType type { get; set; }

        public string TaxId { get; set; }


        public string Company { get; set; }


        public string VendorID { get; set; }



    }
}
