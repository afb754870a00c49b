/*
 * Shapes a dashboard result as a list of status-and-count pairs plus two lists of company action
 * items. Nothing here initialises the lists, so they stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.Api.Models
{
    public class DashboardResultDTO
    {
        public List<StatusCountDTO> Statuses { get; set; }
        public List<ActionItemDTO> Todos { get; set; }
        public List<ActionItemDTO> InterimItems { get; set; }
    }

    public class StatusCountDTO
    {
        public string Status { get; set; }
        public int SCount { get; set; }
    }

    public class ActionItemDTO
    {
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public int? VendorId { get; set; }
        public int? TaxID { get; set; }
        public DateTime? RecievedDate { get; set; }
        public string PreQualStatus { get; set; }
        /// <summary>
        /// Unlike RecievedDate, ModifiedDate is non-nullable, so it reads as DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime ModifiedDate { get; set; }
    }
}
