/*
 * Holds one company's answers on limits and suspension as text, with uploads joined through
 * Files.OtherId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    public class Other : BaseInfo
    {
        public int CompanyId { get; set; }
        public string Is_Any_Limits { get; set; }
        public string Limits_info { get; set; }
        public string Is_Suspended { get; set; }
        public string Suspended_info { get; set; }
        [ForeignKey("OtherId")]
        public ICollection<Files> Files { get; set; }
    }
}
