using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Data.Model
{
    public enum MessageType
    {
        /// <summary>
        /// Error is 0 and Info is 1, so reordering changes stored values.
        /// </summary>
        Error, Info
    }
   
}
