/*
 * Stores a company's surety bond, agent and risk manager details as an entity derived from
 * BaseInfo, with attached files linked back by a SuretyId key.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlTypes;

namespace Fenvovan.Data.Model
{
    public class Surety : BaseInfo
    {
        /// <summary>
        /// Nullable, so a record can exist without a company.
        /// </summary>
        public int? CompanyId { get; set; }
        public string Is_Surety_Bond { get; set; }
        public string Surety_Company_Name { get; set; }
        public string Surety_Agent_Name { get; set; }
        public string Surety_Agent_Email { get; set; }
        public string Surety_Agent_Phone { get; set; }
        public string Surety_Agent_Phone_Ext { get; set; }
        public string Present_Surety_Years { get; set; }
        /// <summary>
        /// Bonding amounts are kept as text, so nothing here checks that they are numbers.
        /// </summary>
        public string Bonding_Limit { get; set; }
        public string Aggregate_Bonding { get; set; }
        public string Available_Bonding { get; set; }
        public string Is_Risk_Manager { get; set; }
        public string Risk_Manager_Name { get; set; }
        public string Risk_Manager_Email { get; set; }
        /// <summary>
        /// Names the key on each file row that points back to this surety.
        /// </summary>
        [ForeignKey("SuretyId")]
        public ICollection<Files>? Files { get; set; }

    }
}
