/*
 * Plain project entity whose work and bidding windows are non-nullable dates; nothing here checks
 * that a start date falls before its end date.
 */
using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// A project that bids are taken for.
    /// </summary>
    public class Project : BaseInfo
    {
        public string ProjectName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime BidStartDate { get; set; }
        public DateTime BidEndDate { get; set; }
        /// <summary>
        /// Trade is stored as an int, not as text.
        /// </summary>
        public int Trade { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string Standing { get; set; }
    }
}
