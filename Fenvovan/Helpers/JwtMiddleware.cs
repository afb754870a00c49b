/*
 * Runs once per request ahead of later components. A token from the Authorization header is
 * validated with the AppSettings secret. Its id claim then becomes a user through IUserService,
 * and the request moves on whether or not a user was found.
 */
using Fenvovan.Service;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Fenvovan.Helpers
{
    /// <summary>
    /// Puts the user of a valid Bearer token into HttpContext.Items["User"]. A missing or bad token
    /// just passes on; [Authorize] does the refusing.
    /// </summary>
    public class JwtMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly AppSettings _appSettings;

        public JwtMiddleware(RequestDelegate next, IOptions<AppSettings> appSettings)
        {
            _next = next;
            _appSettings = appSettings.Value;
        }

        /// <summary>
        /// IUserService arrives as an Invoke parameter, so it is resolved from the request's
        /// services each time rather than held by the middleware.
        /// </summary>
        public async Task Invoke(HttpContext context, IUserService userService)
        {
            // Keeps the text after the last space, so "Bearer abc" gives "abc". A header with no
            // space is used whole.
            var token = context.Request.Headers["Authorization"].FirstOrDefault()?.Split(" ").Last();
            if (token != null)
            {
                AttachUserToContext(context, userService, token);
            }
            await _next(context);
        }

        private void AttachUserToContext(HttpContext context, IUserService userService, string token)
        {
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                // Only the signature and the lifetime are checked, not the issuer or the audience.
                // A zero clock skew rejects a token the moment it expires.
                tokenHandler.ValidateToken(token, new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(_appSettings.Secret)),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ClockSkew = TimeSpan.Zero
                }, out SecurityToken validatedToken);

                var jwtToken = (JwtSecurityToken)validatedToken;
                // A token with no "id" claim, or a non-integer one, throws here and lands in the
                // catch below.
                var userId = int.Parse(jwtToken.Claims.First(x => x.Type == "id").Value);
                context.Items["User"] = userService.GetById(userId);
            }
            catch (Exception)
            {
                // a token that does not validate leaves the request without a user
            }
        }
    }
}
