/*
 * Holds one company's staff and disclosure answers. It names a proposed and an additional operator
 * with their title, years and experience. It also records yes/no questions, each followed by an
 * _Info text, and Files is joined through Files.PersonnelId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Key staff, labor and legal disclosure answers of one company.
    /// </summary>
    public class Personnel : BaseInfo
    {
        public int CompanyId { get; set; }
        public string Proposed_OP_Name { get; set; }
        public string Proposed_OP_Title { get; set; }
        /// <summary>
        /// The years fields are strings, so nothing here checks them as numbers.
        /// </summary>
        public string Proposed_OP_Years { get; set; }
        public string Proposed_OP_Experience { get; set; }
        public string Additional_OP_Name { get; set; }
        public string Additional_OP_Title { get; set; }
        public string Additional_OP_Years { get; set; }
        public string Additional_OP_Experience { get; set; }
        public string Is_QCP { get; set; }
        public string Is_OwnEmployee { get; set; }
        public string Is_TempLabor { get; set; }
        public string Work_Types { get; set; }
        /// <summary>
        /// Each Is_ answer pairs with the _Info field after it, which holds the detail; nothing
        /// here ties the two together or checks one against the other.
        /// </summary>
        public string Is_Criminal_Indictment { get; set; }
        public string Criminal_Indictment_Info { get; set; }
        public string Is_Federal { get; set; }
        public string Federal_Info { get; set; }
        public string Is_Violation_Of_State { get; set; }
        public string Violation_Of_State_Info { get; set; }
        [ForeignKey("PersonnelId")]
        public ICollection<Files> Files { get; set; }
    }
}
