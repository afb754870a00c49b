/*
 * Keeps an in-memory user list and issues signed JWTs for its users. CreateUser adds a user unless
 * a match already exists, Authenticate finds a user by credentials and pairs it with a token from
 * generateJwtToken, and GetAll and GetById read the same list. Startup registers this service as a
 * singleton, so all requests share one list and additions last only until the process ends. The
 * signing secret and new users' password come from the bound AppSettings.
 */
using Fenvovan.Api.Models;
using Fenvovan.Helpers;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;

namespace Fenvovan.Service
{
   


    public class UserService : IUserService
    {
       
        private readonly AppSettings _appSettings;
         
        /// <summary>
        /// Seed users; each Id is distinct, which CreateUser relies on when it takes Max(Id) + 1
        /// for new entries.
        /// </summary>
        private List<UserDTO> _users = new List<UserDTO>
        {
            new UserDTO { Id = 13, FirstName = "John1",Email="John1",LastName="John1",Username = "John1", Password = "test",CompanyName="c",TaxId="1234567894",VendorId="4104",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString() },
            new UserDTO { Id = 1, FirstName = "Oliver",Email="Oliver",LastName="Brandt", Username = "Oliver", Password = "test",CompanyName="Example Works Inc",TaxId="1234567894",VendorId="4104",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString() },
            new UserDTO { Id = 2, FirstName = "Nina",Email="Nina",LastName="Ostrow", Username = "Nina", Password = "test",CompanyName="Northwind Builders",TaxId="1234567895",VendorId="4105",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString() },
            new UserDTO { Id = 3, FirstName = "Peter",Email="Peter",LastName="Klein",Username = "Peter", Password = "test",CompanyName="Fabrikam Construction",TaxId="1234567896",VendorId="4106",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString()},
            new UserDTO { Id = 4, FirstName = "Hugo",Email="Hugo",LastName="Farley",Username = "Hugo", Password = "test",CompanyName="Contoso Corporation",TaxId="1234567897",VendorId="4107",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString()},
            new UserDTO { Id = 5, FirstName = "Ivan",Email="Ivan",LastName="Dorsey",Username = "Ivan", Password = "test",CompanyName="Tailspin Construction",TaxId="1234567898",VendorId="4108",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString() },
            new UserDTO { Id = 6, FirstName = "Lena",Email="Lena",LastName="Marsh", Username = "Lena", Password = "test",UserType=Usertype.Internal.ToString(),Role = Role.Admin.ToString() },
            new UserDTO { Id = 7, FirstName = "Omar",Email="Omar",LastName="Quill",Username = "Omar", Password = "test",UserType=Usertype.Internal.ToString(),Role = Role.SafetyUser.ToString() },
            new UserDTO { Id = 8, FirstName = "Rita",Email="Rita",LastName="Voss",Username = "Rita", Password = "test",UserType=Usertype.Internal.ToString(),Role = Role.RiskUser.ToString() },
            new UserDTO { Id = 9, FirstName = "Tom",Email="Tom",LastName="Webb",Username = "Tom", Password = "test",UserType=Usertype.Internal.ToString(),Role = Role.RiskUser2.ToString() },
            new UserDTO { Id = 10, FirstName = "Eva",Email="Eva",LastName="Pratt",Username = "Eva", Password = "test",UserType=Usertype.Internal.ToString(),Role = Role.OperationUser.ToString() },
            new UserDTO { Id = 11, FirstName = "Dana",Email="Dana",LastName="Holt", Username = "Dana", Password = "test",CompanyName="Adventure Works Company",TaxId="900000011",VendorId="6653",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString() },
            new UserDTO { Id = 12, FirstName = "Kim",Email="Kim",LastName="Test",Username = "Kim", Password = "test",CompanyName="Litware LLC",TaxId="900000012",VendorId="3407",UserType=Usertype.External.ToString(),Role = Role.Subcontractor.ToString() }          

        };

        /// <summary>
        /// AppSettings is read once here and held for the service's lifetime.
        /// </summary>
        public UserService(IOptions<AppSettings> appSettings)
        {
            _appSettings = appSettings.Value;
        }
        
        public   void CreateUser(UserDTO model)
        {
            // Duplicate check: with no VendorId the user is matched by Email, otherwise by the
            // VendorId and TaxId pair. If a match exists, the method returns without adding or
            // reporting anything.
            var user = string.IsNullOrEmpty(model.VendorId) ? _users.FirstOrDefault(x => x.Email == model.Email) : _users.FirstOrDefault(x => x.VendorId == model.VendorId && x.TaxId == model.TaxId);
            if (user == null)
            {
                //We can assign role from model and based on role (Reguler user or admin) we assign the usertype accordingly.
                if (string.IsNullOrEmpty(model.Role))
                {
                    // No role given: the user becomes External Subcontractor. The Id is the
                    // current maximum plus one, e.g. with the seed list's highest Id 13 the first
                    // added user gets 14; the password is always AppSettings.DefaultPassword,
                    // never model.Password.
                    _users.Add(new UserDTO { Id = _users.Max(a => a.Id) + 1, Email = model.Email, FirstName=model.FirstName,LastName=model.LastName,Username = model.Username, Password = _appSettings.DefaultPassword, CompanyName = model.CompanyName, TaxId = model.TaxId, VendorId = model.VendorId, UserType = Usertype.External.ToString(), Role = Role.Subcontractor.ToString() });
                }
                else
                {
                    // With a role the user is Internal: safety_mprequal maps to SafetyUser,
                    // risk_mprequal to RiskUser, admin_mprequal to Admin, and any other non-empty
                    // value falls through to RiskUser2.
                    _users.Add(new UserDTO { Id = _users.Max(a => a.Id) + 1, Email = model.Email, FirstName = model.FirstName, LastName = model.LastName, Username = model.Username, Password = _appSettings.DefaultPassword, CompanyName = model.CompanyName, TaxId = model.TaxId, VendorId = model.VendorId, UserType = Usertype.Internal.ToString(), Role = model.Role == "safety_mprequal" ? Role.SafetyUser.ToString() : model.Role == "risk_mprequal" ? Role.RiskUser.ToString() : model.Role == "admin_mprequal" ? Role.Admin.ToString() : Role.RiskUser2.ToString() });

                }
                
                
            }
            
        }
        
        
        public AuthenticateResponse Authenticate(AuthenticateRequest model)
        {
            // The request's Username is compared with each stored Email, and the password by
            // exact, case-sensitive equality. SingleOrDefault throws if more than one user
            // matches.
            var user = _users.SingleOrDefault(x => x.Email == model.Username && x.Password == model.Password);
            // return null if user not found
            if (user == null) return null;

            // authentication successful so generate jwt token
            var token = generateJwtToken(user);

            return new AuthenticateResponse(user, token);
        }

        public IEnumerable<UserDTO> GetAll()
        {
            
            // Returns the live list, not a copy, so the result reflects later CreateUser calls.
            return _users;
        }

        public UserDTO GetById(int id)
        {
            // Returns null when no user has the Id.
            return _users.FirstOrDefault(x => x.Id == id);
        }
        /// <summary>
        /// Builds a signed JWT whose only claim is id, the user's numeric Id as text, expiring
        /// seven days after issue (UTC) and signed with HMAC-SHA256 using AppSettings.Secret, the
        /// same value Startup's JwtBearer validation uses as its signing key.
        /// </summary>
        private string generateJwtToken(UserDTO user)
        {
            // generate token that is valid for 7 days
            var tokenHandler = new JwtSecurityTokenHandler();
            var key = Encoding.ASCII.GetBytes(_appSettings.Secret);
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim("id", user.Id.ToString())}),
                Expires = DateTime.UtcNow.AddDays(7),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature)
            };
            var token = tokenHandler.CreateToken(tokenDescriptor);
            // CreateToken builds the token object; WriteToken serializes it to the compact
            // header.payload.signature string.
            return tokenHandler.WriteToken(token);
        }
       

    }

    
}
