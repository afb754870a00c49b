/*
 * Aggregates a list of organisations with status and date, a list of dated tasks with due dates
 * and status, and five integer counters.
 */
using System;
using System.Collections.Generic;


namespace Fenvovan.Api.Models
{
    public class RoleResultDTO
    {
        /// <summary>
        /// The constructor creates both lists empty, so callers can add to them without a null
        /// check, while the counters start at zero.
        /// </summary>
        public RoleResultDTO() {
            this.lstOrg = new List<OrgInfo>();
            this.OrgDetail = new List<OrgDetail>();
        }
        /// <summary>
        /// These two are public fields, unlike the counters below, which are properties.
        /// </summary>
        public List<OrgInfo> lstOrg;
        public List<OrgDetail> OrgDetail;
        public int newsubContractor { get; set; }
        public int prequalificationRenewal { get; set; }
        public int expiringThirtydays { get; set; }
        public int expiringNotstarted { get; set; }
        public int completed { get; set; }
        
    }

    public class OrgInfo
    {
        public string CompanyName { get; set; }
        public string Status { get; set; }
        public DateTime date { get; set;}

    }
    public class OrgDetail
    {
        
        public DateTime date { get; set; }
        public string task { get; set; }
        public DateTime duedate { get; set; }
        public string status { get; set; }

    }
}
