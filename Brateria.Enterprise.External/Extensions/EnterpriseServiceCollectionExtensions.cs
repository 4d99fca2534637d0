/*
 * Dependency-injection setup for this assembly. AddDataAccessEnterprise registers the database
 * context. AddEnterpriseServices registers MediatR handlers, validators, attribute-marked services
 * and HTTP-backed services. The repositories found by the scan take ISqlDbContext, and
 * AddDataAccessEnterprise is where that service is registered.
 */
using System.Reflection;
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Services;
using Brateria.Enterprise.External.V1.Process.Creators;
using WellaTra;

namespace Brateria.Enterprise.External.Extensions
{
    public static class EnterpriseServiceCollectionExtensions
    {
        public static IServiceCollection AddDataAccessEnterprise(this IServiceCollection services, string connectionString, bool useSqlite = false)
        {
            services.AddDbContext<SqlDbContext>(
                options =>
                {
                    // SQLite stands in for SQL Server where SQL Server can't be had.
                    if (useSqlite)
                        options.UseSqlite(connectionString);
                    else
                        options.UseSqlServer(connectionString);
                },
                ServiceLifetime.Scoped, ServiceLifetime.Scoped);

            // ISqlDbContext resolves to the same scoped SqlDbContext instance, so code asking for
            // either type within one scope shares one change tracker and one SaveChanges.
            services.AddScoped<ISqlDbContext>(p => p.GetRequiredService<SqlDbContext>());

            return services;
        }

        /// <summary>
        /// Registers the MediatR handlers with the validators running before them, every class
        /// marked [ScopedLifetime] under its interfaces, and the services the handlers and
        /// creators take.
        /// </summary>
        public static IServiceCollection AddEnterpriseServices(this IServiceCollection services, Uri filesServiceBaseUrl)
        {
            Assembly assembly = typeof(EnterpriseServiceCollectionExtensions).Assembly;

            services.AddMediatR(cfg =>
            {
                cfg.RegisterServicesFromAssembly(assembly);
                // Registered as an open generic, so the one behaviour type is closed over each
                // request and response pair.
                cfg.AddOpenBehavior(typeof(ValidationBehaviour<,>));
            });
            services.AddValidatorsFromAssembly(assembly, includeInternalTypes: true);

            // Each non-abstract type marked [ScopedLifetime] is registered once for every
            // interface it implements, inherited ones included. A marked type with no interfaces
            // gets no registration.
            foreach (Type type in assembly.GetTypes().Where(t => !t.IsAbstract && t.IsDefined(typeof(ScopedLifetimeAttribute))))
            {
                foreach (Type serviceType in type.GetInterfaces())
                {
                    services.AddScoped(serviceType, type);
                }
            }

            // These come after the scan, so if the scan already registered one of these
            // interfaces, this later registration is the one a single resolve returns.
            services.AddScoped<IDocProcessCreator, DocProcessCreator>();
            services.AddScoped<IApiCallerContext, ApiCallerContext>();
            services.AddScoped<IFileService, FileService>();
            services.AddScoped<IDossierManagerSharedFileStorePathGuard, DossierManagerSharedFileStorePathGuard>();
            // Singleton, so the provider outlives every scope and must not hold scoped services.
            services.AddSingleton<ITimestampProvider, TimestampProvider>();
            services.AddHttpClient<IExternalApiService, ExternalApiService>(client => client.BaseAddress = filesServiceBaseUrl);

            return services;
        }
    }
}
