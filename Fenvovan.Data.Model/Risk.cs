using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One decision of the first or the second risk reviewer on an organization.
    /// </summary>
    public class Risk : BaseInfo
    {
        public int OrganizationId { get; set; }
        public string Risk_Reviewer_1_Status { get; set; }
        public DateTime Reviewer_1_Approved_Date { get; set; }
        public string Risk_Reviewer_1_Reason { get; set; }
        public string Risk_Reviewer_1_Approved_Notes { get; set; }
        public string Risk_Reviewer_2_Status { get; set; }
        public DateTime Reviewer_2_Approved_Date { get; set; }
        public string Risk_Reviewer_2_Reason { get; set; }
        public string Risk_Reviewer_2_Approved_Notes { get; set; }
    }
}
