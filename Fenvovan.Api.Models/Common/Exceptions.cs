using System;

namespace Fenvovan.Api.Common.Exceptions
{
    /// <summary>
    /// Thrown by the query processors when the record asked for does not exist.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown by the query processors when a request breaks a rule, such as a name already in use.
    /// </summary>
    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message)
        {
        }
    }
}
