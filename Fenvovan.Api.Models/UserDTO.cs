/*
 * Describes a user with names, login, email, company, tax and vendor identifiers held as strings,
 * role and user type.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Fenvovan.Api.Models
{
    public class UserDTO
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string TaxId { get; set; }
        public string VendorId { get; set; }
        public string Role { get; set; }
        public string UserType { get; set; }
        /// <summary>
        /// [JsonIgnore] leaves Password out of both serialized output and deserialized input.
        /// </summary>
        [JsonIgnore]
        public string Password { get; set; }
    }
}
