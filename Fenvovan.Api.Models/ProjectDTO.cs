/*
 * Describes a project with its schedule, bidding window, trade, location and standing.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Fenvovan.Api.Models
{
    public class ProjectDTO
    {


        public int Id { get; set; }

        /// <summary>
        /// [Required] rejects a null, empty or whitespace-only name; the four dates below are
        /// non-nullable and bind as DateTime.MinValue when omitted.
        /// </summary>
        [Required]
        public string ProjectName { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime BidStartDate { get; set; }

        public DateTime BidEndDate { get; set; }
        public int Trade { get; set; }

        public string Country { get; set; }

        public string State { get; set; }
        public string Standing { get; set; }

       
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

    }
}
