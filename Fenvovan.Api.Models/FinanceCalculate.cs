/*
 * Names a financial calculation request by tax id, vendor id, date and type.
 */
using System;

namespace Fenvovan.Api.Models
{
    public class FinanceCalculate
    {

        public int Taxid { get; set; }

        public int VendorId { get; set; }

        public DateTime FinanceDate { get; set; }

        public string Type { get; set; }
    }
}
