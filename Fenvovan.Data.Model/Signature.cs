using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Signature page of one company; the signature itself is an uploaded file.
    /// </summary>
    public class Signature : BaseInfo
    {
        public int CompanyId { get; set; }
        [ForeignKey("SignatureId")]
        public ICollection<Files> Files { get; set; }
    }
}
