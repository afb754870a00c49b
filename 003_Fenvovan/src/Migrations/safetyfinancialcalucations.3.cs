using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Fenvovan.Data.Access.DAL;

#nullable disable

namespace Fenvovan.Migrations
{
    [DbContext(typeof(FenvovanContext))]
    [Migration("20220209071647_safetyfinancialcalucations")]
    public partial class safetyfinancialcalucations : Migration
    {
        /// <summary>
        /// Empty constructor; the attributes let EF Core tooling bind this migration to
        /// FenvovanContext and order it by ID.
        /// </summary>
        public safetyfinancialcalucations() {
        }
    }
}
