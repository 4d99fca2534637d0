/*
 * Defines the database access surface as one get-only DbSet property per stored entity type plus
 * an asynchronous save, so consumers can query and stage changes through this interface instead of
 * a concrete context. Edits made through any of the sets reach the database only when
 * SaveChangesAsync is awaited.
 */
using System.Threading;
using System.Threading.Tasks;
using CECommon.Structures;
using Microsoft.EntityFrameworkCore;

namespace WellaTra
{
    /// <summary>
    ///     Abstraction over the SQL database context.
    /// </summary>
    public interface ISqlDbContext
    {
        /// <summary>
        /// Being get-only, each property lets callers query, add or remove entities in the set but
        /// never swap the set itself.
        /// </summary>
        DbSet<Accounts> Accounts { get; }
        DbSet<Projects> Projects { get; }
        DbSet<Profiles> Profiles { get; }
        DbSet<ArchivedDocStruct> ArchivedDocStructs { get; }
        DbSet<Attachments> Attachments { get; }
        DbSet<StatsExportBatch> StatsExportBatches { get; }
        DbSet<StatsExportDoc> StatsExportDocs { get; }
        DbSet<GlobalSettings> GlobalSettings { get; }
        DbSet<ImportedObject> ImportedObjects { get; }
        DbSet<ProcessStep> ProcessSteps { get; }
        DbSet<StatsProcessStep> StatsProcessSteps { get; }
        DbSet<StatsRuleStep> StatsRuleSteps { get; }
        DbSet<Process> Processes { get; }
        DbSet<LicenseInfo> LicenseInfos { get; }
        DbSet<ExtInfo> ExtInfos { get; }
        DbSet<StatsProcess> StatsProcesses { get; }
        DbSet<PurgeHistory> PurgeHistories { get; }
        DbSet<Workflows> Workflows { get; }
        DbSet<Services> Services { get; }
        DbSet<ApiImportField> ApiImportFields { get; }
        DbSet<ComponentBlob> ComponentBlobs { get; }
        DbSet<UserSetting> UserSettings { get; }
        DbSet<SecurityUser> SecurityUsers { get; }
        DbSet<SecurityRole> SecurityRoles { get; }
        DbSet<SecurityRoleClaim> SecurityRoleClaims { get; }
        DbSet<SecurityGroup> SecurityGroups { get; }
        DbSet<Tenants> Tenants { get; }

        /// <summary>
        /// The signature matches DbContext.SaveChangesAsync(CancellationToken), so a DbContext
        /// subclass fulfils it with its inherited method.
        /// </summary>
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }
}
