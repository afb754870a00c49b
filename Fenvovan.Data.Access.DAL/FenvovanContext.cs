/*
 * Defines the EF Core context for the model: one DbSet per entity type, plus a model-wide
 * precision convention for decimals.
 */
using Fenvovan.Data.Model;
using Microsoft.EntityFrameworkCore;

namespace Fenvovan.Data.Access.DAL
{
    public class FenvovanContext : DbContext
    {
        /// <summary>
        /// Provider, connection and other options come entirely from the caller; the constructor
        /// adds nothing.
        /// </summary>
        public FenvovanContext(DbContextOptions<FenvovanContext> options) : base(options)
        {

        }
        /// <summary>
        /// Each DbSet property lets EF Core discover and map its entity type; the property name is
        /// the default table name unless configured otherwise.
        /// </summary>
        public DbSet<Project> Projects { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<Experience> Experience { get; set; }
        public DbSet<Safety> Safety { get; set; }
        public DbSet<Financial> Financial { get; set; }
        public DbSet<Organization> Organization { get; set; }
        public DbSet<Files> Files { get; set; }
        public DbSet<Risk> Risk { get; set; }
        public DbSet<Personnel> Personnel { get; set; }
        public DbSet<Other> Other { get; set; }
        public DbSet<Surety> Surety { get; set; }
        public DbSet<Reference> Reference { get; set; }
        public DbSet<Signature> Signature { get; set; }
        public DbSet<SafetyComment> SafetyComment { get; set; }
        public DbSet<Loginfo> Loginfo { get; set; }
        public DbSet<Comments> Comments { get; set; }
        public DbSet<InterimReview> InterimReview { get; set; }
        public DbSet<Summary> Summary { get; set; }
        public DbSet<SafetyCalculation> SafetyCalculation { get; set; }
        public DbSet<FinancialCalculation> FinancialCalculation { get; set; }

        /// <summary>
        /// Money and ratio columns are decimal(18,6), as in the first calculation tables.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Applies to every decimal property before per-property configuration, which can still
            // override it; a column then holds up to 12 digits before the point and 6 after.
            configurationBuilder.Properties<decimal>().HavePrecision(18, 6);
        }
    }
}
