/*
 * Holds one company's financial disclosure: the yes/no answers and credit figures are text, and
 * Files is joined through Files.FinancialId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Financial disclosure answers and bank contact of one company; the statements travel as files.
    /// </summary>
    public class Financial : BaseInfo
    {
        public int CompanyId { get; set; }
        public string Is_Independent_CPA { get; set; }
        public string Is_CPA { get; set; }
        public string IS_Extended_Credit { get; set; }
        /// <summary>
        /// Appr_CreditValue and Appr_CreditValue_Used are strings, so any arithmetic on them needs
        /// parsing first.
        /// </summary>
        public string Appr_CreditValue { get; set; }
        public string Appr_CreditValue_Used { get; set; }
        public string Bank_Name { get; set; }
        public string Bank_Contact_Personnnel { get; set; }
        public string Bank_Contact_email { get; set; }
        public string Bank_Contact_phone { get; set; }
        [ForeignKey("FinancialId")]
        public ICollection<Files> Files { get; set; }
    }
}
