namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One entry of the login log.
    /// </summary>
    public class Loginfo : BaseInfo
    {
        public string user { get; set; }
        public MessageType type { get; set; }
        public string Company { get; set; }
        public string TaxId { get; set; }
        public string VendorID { get; set; }
    }
}
