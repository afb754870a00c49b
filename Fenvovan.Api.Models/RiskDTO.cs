/*
 * Holds two parallel reviewer records for one item, each with a status, an approval date, a reason
 * and approval notes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;

namespace Fenvovan.Api.Models
{
    public class RiskDTO
    {
        public int Id { get; set; }
        public string Risk_Reviewer_1_Status { get; set; }
        /// <summary>
        /// The approval dates are non-nullable, so an unset date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime Reviewer_1_Approved_Date { get; set; }
        public string Risk_Reviewer_1_Reason { get; set; }
        public string Risk_Reviewer_2_Status { get; set; }
        public DateTime Reviewer_2_Approved_Date { get; set; }
        public string Risk_Reviewer_2_Reason { get; set; }
        public string Risk_Reviewer_1_Approved_Notes { get; set; }
        public string Risk_Reviewer_2_Approved_Notes { get; set; }
    }
}
