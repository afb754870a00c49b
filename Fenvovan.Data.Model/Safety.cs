/*
 * Holds one company's safety answers, all as strings, including the employee count and three years
 * each of TRIR and EMR. The one exception is Citation, an int. Files is joined through
 * Files.SafetyId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// Safety questionnaire answers of one company; the TRIR and EMR figures are kept as text.
    /// </summary>
    public class Safety : BaseInfo
    {
        public int CompanyId { get; set; }
        public string Is_Supplier { get; set; }
        public string Is_Safety_Officer { get; set; }
        public string Safety_Officer_Name { get; set; }
        public string Safety_Officer_Phone { get; set; }
        public string Safety_Officer_Phone_Ext { get; set; }
        public string Safety_Officer_Email { get; set; }
        public string Is_Safety_Program { get; set; }
        public string Is_Drug_Testing_Policy { get; set; }
        public string Number_Of_Employees { get; set; }
        public string Is_OSHA { get; set; }
        public string OSHA_AddInfo { get; set; }
        /// <summary>
        /// These strings are not read by calculate_SafetyGrade, which scores the decimal EMR and
        /// TRIR kept on SafetyCalculation.
        /// </summary>
        public string TRIR_LastYear_Upload { get; set; }
        public string TRIR_TwoYears_Upload { get; set; }
        public string TRIR_ThreeYears_Upload { get; set; }
        public string EMR_LastYear_Upload { get; set; }
        public string EMR_TwoYears_Upload { get; set; }
        public string EMR_ThreeYears_Upload { get; set; }
        public int Citation { get; set; }
        /// <summary>
        /// isnumber_Of_Employees is a bool kept beside the text Number_Of_Employees.
        /// </summary>
        public bool isnumber_Of_Employees { get; set; }
        [ForeignKey("SafetyId")]
        public ICollection<Files> Files { get; set; }
    }
}
