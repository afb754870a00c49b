using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// The key, audit fields and soft-delete flag that every entity shares.
    /// </summary>
    public class BaseInfo
    {
        public int Id { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string CreateUser { get; set; }
        public string UpdatedUser { get; set; }
    }
}
