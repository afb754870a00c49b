using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.SqlServer.Metadata.Internal;
using Fenvovan.Data.Access.DAL;

#nullable disable

namespace Fenvovan.Migrations
{
    [DbContext(typeof(FenvovanContext))]
    [Migration("20220209071647_safetyfinancialcalucations")]
    public partial class safetyfinancialcalucations : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Rolling back deletes both tables and every row in them; EF Core keeps no copy, so
        /// calculation data cannot be recovered by reapplying the migration.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped independently; nothing shown links them.
            migrationBuilder.DropTable(
                name: "FinancialCalculations");

            migrationBuilder.DropTable(
                name: "SafetyCalculations");
        }
    }
}
