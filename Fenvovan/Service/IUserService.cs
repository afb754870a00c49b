/*
 * Declares user operations: authenticating a request, listing users, finding one by id and
 * creating one.
 */
using Fenvovan.Api.Models;
using System.Collections.Generic;

namespace Fenvovan.Service
{
    public interface IUserService
    {
        AuthenticateResponse Authenticate(AuthenticateRequest model);
        IEnumerable<UserDTO> GetAll();
        UserDTO GetById(int id);
        void CreateUser(UserDTO model);
    }
}
