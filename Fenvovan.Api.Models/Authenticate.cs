/*
 * Carries a login attempt in and its result out: AuthenticateRequest holds the credentials to
 * check, and AuthenticateResponse is built from a UserDTO plus an issued token to be returned to
 * the caller.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Fenvovan.Api.Models
{
    public class AuthenticateRequest
    {
        /// <summary>
        /// [Required] makes model validation reject a null, empty or whitespace-only username or
        /// password before any credential check can use them.
        /// </summary>
        [Required]
        public string Username { get; set; }

        [Required]
        public string Password { get; set; }
    }

    public class AuthenticateResponse
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Token { get; set; }

        public string CompanyName { get; set; }
        public string TaxId { get; set; }

        public string VendorId { get; set; }

        public string Role { get; set; }

        public string UserType { get; set; }

        public IList<LoginfoDTO> logInfo { get; set; }

        /// <summary>
        /// Copies the user's fields and the token, so user must not be null because every line
        /// dereferences it; logInfo starts as an empty list for the caller to fill.
        /// </summary>
        public AuthenticateResponse(UserDTO user, string token)
        {
            this.Id = user.Id;
            this.FirstName = user.FirstName;
            this.LastName = user.LastName;
            this.Username = user.Username;
            this.Token = token;
            this.CompanyName = user.CompanyName;
            this.TaxId = user.TaxId;
            this.Role = user.Role;
            this.UserType = user.UserType;
            this.VendorId = user.VendorId;
            logInfo = new List<LoginfoDTO>();
        }
    }
}
