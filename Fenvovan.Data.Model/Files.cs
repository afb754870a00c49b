namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One stored upload; the nullable ids say which section it belongs to.
    /// </summary>
    public class Files : BaseInfo
    {
        public int? OrganizationId { get; set; }
        public int? SafetyId { get; set; }
        public int? FinancialId { get; set; }
        public int? PersonnelId { get; set; }
        public int? OtherId { get; set; }
        public int? SuretyId { get; set; }
        public int? SignatureId { get; set; }
        public int? CommentId { get; set; }
        public string Screen_Type { get; set; }
        public string File_Type { get; set; }
        public string File_Path { get; set; }
        public string File_Name { get; set; }
    }
}
