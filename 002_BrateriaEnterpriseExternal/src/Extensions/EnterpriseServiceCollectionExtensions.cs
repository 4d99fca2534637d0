using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using WellaTra;

namespace Brateria.Enterprise.External.Extensions
{
    public static class EnterpriseServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the context, and its options, as scoped. It also exposes the same scoped
        /// instance as ISqlDbContext.
        /// </summary>
        public static IServiceCollection AddDataAccessEnterprise(this IServiceCollection services, string connectionString)
        {
            services.AddDbContext<SqlDbContext>(
                options => options.UseSqlServer(connectionString),
                ServiceLifetime.Scoped, ServiceLifetime.Scoped);

            // Resolving through SqlDbContext gives both service types one instance per scope, so
            // their changes are tracked together.
            services.AddScoped<ISqlDbContext>(p => p.GetRequiredService<SqlDbContext>());

            return services;
        }
    }
}
