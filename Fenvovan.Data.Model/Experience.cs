/*
 * Plain entity tied to its company by CompanyId; every answer and the contract price are text, and
 * only the completion date is typed.
 */
using System;

namespace Fenvovan.Data.Model
{
    /// <summary>
    /// One work-experience line of a company.
    /// </summary>
    public class Experience : BaseInfo
    {
        public int CompanyId { get; set; }
        public string Type { get; set; }
        public string ProjectName { get; set; }
        public string IsOwner { get; set; }
        public string ContractPrice { get; set; }
        /// <summary>
        /// CompletionDate is a non-nullable DateTime, so a line whose date is never set holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CompletionDate { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Is_Company_Failed { get; set; }
        public string Company_Failed_Info { get; set; }
        public string Is_Officer_Failed { get; set; }
        public string Officer_Failed_Info { get; set; }
    }
}
