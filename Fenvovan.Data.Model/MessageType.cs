using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Data.Model
{
    public enum MessageType
    {
        /// <summary>
        /// Error is 0, Info is 1 and login is 2, so reordering changes stored values.
        /// </summary>
        Error, Info, login
    }
   
}
