/*
 * Plain entity for one reference line; because CompanyId is nullable, a reference row can exist
 * without a company.
 */
namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One project reference of a company.
    /// </summary>
    public class Reference : BaseInfo
    {
        public int? CompanyId { get; set; }
        public string Type { get; set; }
        public string CompletedProject { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDetail { get; set; }
        /// <summary>
        /// ProjectPrice is a non-nullable decimal, so it reads 0 when never set.
        /// </summary>
        public decimal ProjectPrice { get; set; }
        public bool IsFenvovanProject { get; set; }
        public string ProjectCompletion { get; set; }
        public string ProjectCity { get; set; }
        public string ProjectState { get; set; }
        public string ProjectFenvovanContact { get; set; }
        public string ProjectReference { get; set; }
        public string ProjectContactType { get; set; }
        public string ProjectEmail { get; set; }
        /// <summary>
        /// IsOneReference and IsNoReference are independent flags, and nothing here relates one to
        /// the other.
        /// </summary>
        public bool IsOneReference { get; set; }
        public bool IsNoReference { get; set; }
    }
}
