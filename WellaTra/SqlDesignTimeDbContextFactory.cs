/*
 * Builds a SqlDbContext for Entity Framework Core design-time tools, such as migrations, pointed
 * at SQL Server through a fixed connection string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace WellaTra
{
    internal sealed class SqlDesignTimeDbContextFactory : IDesignTimeDbContextFactory<SqlDbContext>
    {
        /// <summary>
        /// The args array is ignored, so each call returns a new context with the same hard-coded
        /// options.
        /// </summary>
        public SqlDbContext CreateDbContext(string[] args)
        {
            DbContextOptionsBuilder<SqlDbContext> optionsBuilder = new DbContextOptionsBuilder<SqlDbContext>();
            optionsBuilder.UseSqlServer(
                "Data Source=localhost\\SQLEXPRESS; Initial Catalog=BrateriaInternal50; Integrated Security=True;Encrypt=False;TrustServerCertificate=Yes;");
            return new SqlDbContext(optionsBuilder.Options);
        }
    }
}
