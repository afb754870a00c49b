using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// An interim review of a prequalified company; PrevStatus is the status to return to when it is cancelled.
    /// </summary>
    public class InterimReview : BaseInfo
    {
        public int CompanyId { get; set; }
        public int TaxId { get; set; }
        public int VendorId { get; set; }
        public DateTime InterimStartDate { get; set; }
        public DateTime? InterimEndDate { get; set; }
        public string PrevStatus { get; set; }
        public bool Cancelled { get; set; }
    }
}
