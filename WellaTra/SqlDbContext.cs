/*
 * Maps the application's entities onto a SQL Server database through Entity Framework Core. The
 * options given to the constructor are used as they are; only when they carry no provider does
 * OnConfiguring fall back to ConnString with retry on transient failures. OnModelCreating declares
 * keys, unique indexes, column lengths, relationships, cascade deletes and the discriminator
 * values that let several batch and document subclasses share one table each. The DbSet properties
 * at the end are the query and insert entry points the rest of the program uses.
 */
using CECommon.Structures;
using CEConnectorGeneral.Structures;
using CEConnectorKC.Structures;
using WellaTra;
using Microsoft.EntityFrameworkCore;

namespace WellaTra;

public class SqlDbContext : DbContext, ISqlDbContext
{
    /// <summary>
    /// Read only by OnConfiguring, so it has to be assigned before the context first builds its
    /// options, and only matters when the injected options name no provider.
    /// </summary>
    public string ConnString { get; set; } = null!;
    
    public SqlDbContext(DbContextOptions<SqlDbContext> options):base(options)
    {
        
    }
    
    /// <summary>
    /// Both EnableRetryOnFailure and ConnString are ignored whenever the injected options already
    /// configure a provider. With a retrying strategy active, EF Core expects explicit transactions
    /// to run inside the strategy's Execute call.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
        {            
            optionsBuilder.UseSqlServer(ConnString, builder => {
                builder.EnableRetryOnFailure();
            });
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Each ArchivedDocStruct points at one BaseDocStruct through BaseDocStructId, and the
        // index named IX_BaseDocStruct_Id speeds lookups of the archived pages that belong to one
        // base document.
        modelBuilder.Entity<ArchivedDocStruct>(entity => {
            entity.HasIndex(e => e.BaseDocStructId, "IX_BaseDocStruct_Id");

            entity.Property(e => e.BaseDocStructId);
            entity.HasOne(d => d.BaseDocStruct)
                .WithMany(p => p.ArchivedImpPages)
                .HasForeignKey(d => d.BaseDocStructId);
        });
        modelBuilder.Entity<Attachments >(entity => {
            entity.HasIndex(e => e.ImportedObjectId);
            entity.Property(e => e.AttachmentName).HasMaxLength(1000);
                
            entity.HasOne(d => d.ImportedObject)
                .WithMany(p => p.Attachments)
                .HasForeignKey(d => d.ImportedObjectId);
        });
        modelBuilder.Entity<ImportedObject>(entity =>
        {
            entity.Property(e => e.Name).HasMaxLength(446);
            // The pair is unique, so a second ImportedObject with the same Name and the same
            // DateReceived fails on insert, while the same name with a different DateReceived is
            // accepted.
            entity.HasIndex(p => new { p.Name, p.DateReceived}).IsUnique();
        });
        // All batch subclasses live in one table, told apart by the string column
        // StatsExportBatchType. For example, a row holding "1" loads as KcBatchStruct, and saving
        // a PluginBatchStruct writes "4". A subclass added later needs its own HasValue here.
        modelBuilder.Entity<StatsExportBatch>()
            .HasDiscriminator<string>("StatsExportBatchType")
            .HasValue<GeneralBatchStruct>("0")
            .HasValue<KcBatchStruct>("1")
            .HasValue<PluginBatchStruct>("4");
        // Works like the batch mapping above, but for documents, and uses its own column,
        // StatsExportDocType.
        modelBuilder.Entity<StatsExportDoc>()
            .HasDiscriminator<string>("StatsExportDocType")
            .HasValue<GeneralDocStruct>("0")
            .HasValue<KcDocStruct>("1")
            .HasValue<PluginDocStruct>("4");

        // Process is configured again further down for CreationUser. EF Core merges both blocks
        // into one entity mapping. The Service navigation is keyed by ServerId.
        modelBuilder.Entity<Process>(entity =>
        {
            entity.HasIndex(e => e.LastActiveUser);

            entity.HasOne(d => d.Account)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.AccountId);
            entity.HasOne(d => d.ImportedObject)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.ImportedObjectId);
            entity.HasOne(d => d.Workflow)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.WorkflowId);
            entity.HasOne(d => d.ExecutionContainer)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.ExecutionContainerId);
            entity.HasOne(d => d.Service)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.ServerId);
            entity.HasOne(d => d.Profile)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.ProfileId);
            entity.HasOne(d => d.Project)
                .WithMany(p => p.Processes)
                .HasForeignKey(d => d.ProjectId);                    
            entity.HasOne(d => d.ParentProcess)
                .WithMany(p => p.ChildProcesses)
                .HasForeignKey(d => d.ParentProcessId);
            // Deleting a Process also deletes its ProcessSteps.
            entity.HasMany(d => d.ProcessSteps).WithOne(d => d.Process).OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity<Services>(entity =>
        {
            entity.Property(e => e.HostName)
                .HasMaxLength(255);
            entity.Property(e => e.IpV4Address)
                .HasMaxLength(255);
            entity.Property(e => e.IpV6Address)
                .HasMaxLength(255);
            // A service is unique only by the full triple, so one ServerGuid may hold several rows
            // that differ in ServiceIndex or ServiceType.
            entity.HasIndex(p => new
            {
                p.ServerGuid,
                p.ServiceIndex,
                p.ServiceType
            }).IsUnique();
        });
        modelBuilder.Entity<Profiles>(entity =>
        {
            // Property names given as strings must match the entity's properties exactly. Renaming
            // a property does not update them.
            entity.HasIndex("ProfileGuid", "ProjectId").IsUnique();
            
        });
        modelBuilder.Entity<Workflows>(entity =>
        {
            entity.HasIndex("ObjectGuid", "ProjectId").IsUnique();
        });
        modelBuilder.Entity<Accounts>(entity =>
        {
            // A row is rejected only when all four values match an existing row, so one
            // AccountGuid may repeat under a different user name, mailbox or project.
            entity.HasIndex("AccountGuid", "AccountUserName", "AccountMailbox", "ProjectId").IsUnique();
        });
        modelBuilder.Entity<ComponentBlob>(entity =>
        {
            entity.HasMany(e => e.Accounts).WithOne(p => p.ComponentBlob)
                .HasForeignKey(p => p.ComponentBlobId);
        });
        modelBuilder.Entity<Projects>(entity =>
        {
            entity.HasIndex(p => new
            {
                p.ProjectGuid,
                p.Name
            }).IsUnique();
        });
        // States the same Process to ProcessSteps relationship as the Process block from the
        // dependent side. The cascade delete set there still holds.
        modelBuilder.Entity<ProcessStep>(entity =>
        {
            entity.HasOne(d => d.Process)
                .WithMany(p => p.ProcessSteps);
        });
        modelBuilder.Entity<Process>(entity =>
        {
            entity.HasOne(d => d.CreationUser)
                .WithMany(p => p.Processes);
        });
        modelBuilder.Entity<UserSetting>(entity =>
        {
            entity.HasOne(d => d.User)
                .WithMany(p => p.UserSettings)
                .HasForeignKey(p => p.UserId);
            // The composite key allows at most one row for each setting name per user, so saving a
            // setting that already exists must update that row, not add another.
            entity.HasKey(t => new { t.SettingName, t.UserId});
        });
        modelBuilder.Entity<SecurityUser>()
            .HasIndex(u => u.UserExtId)
            .IsUnique();
        modelBuilder.Entity<SecurityGroup>()
            .HasIndex(u => u.GroupExtId)
            .IsUnique();
        modelBuilder.Entity<SecurityRole>()
            .HasIndex(u => u.NormalizedName)
            .IsUnique();
        modelBuilder.Entity<SecurityRole>()
            .HasMany(s => s.Claims)
            .WithOne(s => s.Role);
        // SecurityUserRole is a join entity keyed by the role and user pair. It has no DbSet here,
        // so it is reached through Set<SecurityUserRole>() or through the navigation collections.
        modelBuilder.Entity<SecurityUserRole>()
            .HasKey(t => new { t.RoleId, t.UserId });
        modelBuilder.Entity<SecurityUserRole>()
            .HasOne(s => s.Role)
            .WithMany(s => s.UserRoles)
            .HasForeignKey(p => p.RoleId);
        // Deleting a SecurityUser removes its role links. Deleting a role goes through the
        // separately configured Role relationship.
        modelBuilder.Entity<SecurityUserRole>()
            .HasOne(s => s.User)
            .WithMany(s => s.UserRoles)
            .HasForeignKey(p => p.UserId)
            .OnDelete(DeleteBehavior.Cascade);
        // BatchClosed is part of the key, so the same info and user pair can be stored once for
        // each BatchClosed value.
        modelBuilder.Entity<ExtInfoUser>()
            .HasKey(t => new { t.ExtInfoId, t.UserId, t.BatchClosed});
        modelBuilder.Entity<ExtInfoUser>()
            .HasOne(s => s.Info)
            .WithMany(s => s.ExtInfoUsers)
            .HasForeignKey(p => p.ExtInfoId);
        modelBuilder.Entity<ExtInfoUser>()
            .HasOne(s => s.User)
            .WithMany(s => s.ExtInfoUsers)
            .HasForeignKey(p => p.UserId)
            .OnDelete(DeleteBehavior.Cascade);
        // Deleting either a group or a role removes the SecurityGroupRole rows that link them.
        modelBuilder.Entity<SecurityGroupRole>()
            .HasKey(t => new { t.GroupId, t.RoleId});
        modelBuilder.Entity<SecurityGroupRole>()
            .HasOne(s => s.Group)
            .WithMany(s => s.GroupRoles)
            .HasForeignKey(p => p.GroupId)
            .OnDelete(DeleteBehavior.Cascade);
        modelBuilder.Entity<SecurityGroupRole>()
            .HasOne(s => s.Role)
            .WithMany(s => s.GroupRoles)
            .HasForeignKey(p => p.RoleId)
            .OnDelete(DeleteBehavior.Cascade);
        // Each file path may appear only once, while Hash is indexed without a uniqueness rule, so
        // several paths may share one hash.
        modelBuilder.Entity<ExtInfoFile>()
            .HasIndex(t => t.Filepath).IsUnique();
        modelBuilder.Entity<ExtInfoFile>()
            .HasIndex(t => t.Hash);


        modelBuilder.Entity<StatsProcess>(entity =>
        {
            // No key is generated by the database, so the caller must set Id before inserting.
            // Reusing an existing Id breaks the primary key.
            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.HasIndex(e => e.LastActiveUser);
            entity.HasOne(d => d.Account)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.AccountId);
            entity.HasOne(d => d.ImportedObject)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.ImportedObjectId);
            entity.HasOne(d => d.Workflow)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.WorkflowId);
            entity.HasOne(d => d.ExecutionContainer)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.ExecutionContainerId);
            entity.HasOne(d => d.Service)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.ServiceId);
            entity.HasOne(d => d.Profile)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.ProfileId);
            entity.HasOne(d => d.Project)
                .WithMany(p => p.StatsProcesses)
                .HasForeignKey(d => d.ProjectId);
            // The cascades chain: deleting a StatsProcess removes its export batches, and those
            // remove their export documents as configured below, together with the process's rule
            // steps and process steps.
            entity.HasMany(d => d.StatsExportBatches).WithOne(d => d.StatsProcess).OnDelete(DeleteBehavior.Cascade);
            entity.HasMany(d => d.StatsRuleSteps).WithOne(d => d.StatsProcess).OnDelete(DeleteBehavior.Cascade);
            entity.HasMany(d => d.StatsProcessSteps).WithOne(d => d.StatsProcess).OnDelete(DeleteBehavior.Cascade);
        });
        modelBuilder.Entity<StatsProcessStep>(entity =>
        {
            entity.HasOne(d => d.StatsProcess)
                .WithMany(p => p.StatsProcessSteps);
        });
        modelBuilder.Entity<StatsRuleStep>(entity =>
        {
            entity.HasOne(d => d.StatsProcess)
                .WithMany(p => p.StatsRuleSteps);
        });
        modelBuilder.Entity<StatsExportBatch>(entity =>
        {
            // The archived message file names are capped at 1000 characters, so longer names fail
            // on save.
            entity.Property(e => e.ArchivedMessageFileName).HasMaxLength(1000);
            entity.Property(e => e.ArchivedMessageReplyFileName).HasMaxLength(1000);
            
            entity.HasOne(d => d.StatsProcess)
                .WithMany(p => p.StatsExportBatches);
            entity.HasMany(d => d.StatsExportDocs).WithOne(d => d.StatsExportBatch).OnDelete(DeleteBehavior.Cascade);
        });
        modelBuilder.Entity<StatsExportDoc>(entity =>
        {
            entity.HasOne(d => d.StatsExportBatch)
                .WithMany(p => p.StatsExportDocs);
        });
    }
    
    public virtual DbSet<Accounts> Accounts { get; set; }
    public virtual DbSet<Projects> Projects { get; set; }
    public virtual DbSet<Profiles> Profiles { get; set; }
    public virtual DbSet<ArchivedDocStruct> ArchivedDocStructs { get; set; } = null!;
    public virtual DbSet<Attachments> Attachments { get; set; } = null!;
    public virtual DbSet<StatsExportBatch> StatsExportBatches { get; set; } = null!;
    public virtual DbSet<StatsExportDoc> StatsExportDocs { get; set; } = null!;
    public virtual DbSet<GlobalSettings> GlobalSettings { get; set; } = null!;
    public virtual DbSet<ImportedObject> ImportedObjects { get; set; } = null!;
    public virtual DbSet<ProcessStep> ProcessSteps { get; set; } = null!;
    public virtual DbSet<StatsProcessStep> StatsProcessSteps { get; set; } = null!;
    public virtual DbSet<StatsRuleStep> StatsRuleSteps { get; set; } = null!;
    public virtual DbSet<Process> Processes { get; set; } = null!;
    public virtual DbSet<LicenseInfo> LicenseInfos { get; set; } = null!;
    public virtual DbSet<ExtInfo> ExtInfos { get; set; } = null!;
    public virtual DbSet<StatsProcess> StatsProcesses { get; set; } = null!;
    public virtual DbSet<PurgeHistory> PurgeHistories { get; set; }
    /// <summary>
    /// The field is static, so its value is shared by every context instance and not stored in the
    /// database model.
    /// </summary>
    public static string lastMigrationName  = "20260919090000_MonitorServiceActions";
    public virtual DbSet<Workflows> Workflows { get; set; }
    public virtual DbSet<ExecutionContainers> ExecutionContainers { get; set; }
    public virtual DbSet<Services> Services { get; set; }
    public virtual DbSet<ComponentBlob> ComponentBlobs { get; set; }
    public virtual DbSet<UserSetting> UserSettings { get; set; } = null!;
    public virtual DbSet<SecurityUser> SecurityUsers { get; set; }
    public virtual DbSet<SecurityRole> SecurityRoles { get; set; }
    public virtual DbSet<SecurityRoleClaim> SecurityRoleClaims { get; set; }
    public virtual DbSet<SecurityGroup> SecurityGroups { get; set; }
    public virtual DbSet<ExtInfoFile> ExtInfoFiles { get; set; }
    public virtual DbSet<ApiImportField> ApiImportFields { get; set; } = null!;
    public virtual DbSet<Tenants> Tenants { get; set; } = null!;
}
