/*
 * Calls repository and creator methods directly from the program's DI container, since no HTTP
 * route reaches them. Each test seeds through ApiFactory and adds rows in one scope. It then
 * resolves the services in a fresh scope, so the lookups read what was saved.
 */
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Repository;
using Brateria.Enterprise.External.Services;
using Brateria.Enterprise.External.V1.Process.Creators;
using CECommon.Structures;
using Microsoft.Extensions.DependencyInjection;

namespace Brateria.Enterprise.External.Tests;

/// <summary>
/// The calls that no route uses, through the services the program registers.
/// </summary>
public class LibraryCallTests
{
    /// <summary>
    /// GetRequiredService throws when the type is not registered, so a missing registration fails
    /// the test here.
    /// </summary>
    private static T Service<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// The answers for the ids 1, 2 and 3, one call after the other.
    /// </summary>
    private static async Task<bool[]> Each(Func<int, Task<bool>> lookup)
    {
        // Awaited in turn, so the three calls never overlap on the scope's services.
        return [await lookup(1), await lookup(2), await lookup(3)];
    }

    [Fact]
    public async Task AccountWorkflowAndProjectLookups_MatchOnlyActiveRows()
    {
        using var api = ApiFactory.Seeded();
        // After this, account 1 is active but not global, account 2 is active and global, and
        // account 3 is global but inactive. Workflow 1 is active with the seeded account, workflow
        // 2 is active and global without accounts, and workflow 3 is like workflow 1 plus global
        // but inactive.
        api.Db(db =>
        {
            var project = db.Projects.Single();
            db.AddRange(
                new Accounts { AccountGuid = Guid.NewGuid(), Project = project, IsActive = true, IsGlobal = true },
                new Accounts { AccountGuid = Guid.NewGuid(), Project = project, IsActive = false, IsGlobal = true },
                new Workflows { ObjectGuid = Guid.NewGuid(), Project = project, IsActive = true, IsGlobal = true },
                new Workflows { ObjectGuid = Guid.NewGuid(), Project = project, IsActive = false, IsGlobal = true, IsApiVisible = true, AccountGuids = api.Account.AccountGuid.ToString() });
            db.SaveChanges();
        });
        using var scope = api.Services.CreateScope();
        var accounts = Service<IAccountRepository>(scope);
        var workflows = Service<IWorkflowRepository>(scope);
        var projects = Service<IProjectRepository>(scope);

        // Account 3 exists but is inactive, so only active rows count as existing.
        Assert.Equal(new[] { true, true, false }, await Each(accounts.ExistsAndActiveAsync));
        // Account 3 is global but inactive and still yields false, so the global check also
        // requires an active row.
        Assert.Equal(new[] { false, true, false }, await Each(accounts.IsAccountGlobalAsync));
        // No state filter here: all three rows are returned, the inactive one included.
        Assert.Equal(3, (await workflows.GetAllWorkflows()).Count());
        // Workflow 3 lists the account guid too but is inactive, and workflow 2 lists no accounts.
        Assert.Equal(new[] { true, false, false }, await Each(id => workflows.ExistsWithAccountAsync(id, api.Account.AccountGuid)));
        // An unknown account guid matches no workflow, not even the active one.
        Assert.False(await workflows.ExistsWithAccountAsync(1, Guid.NewGuid()));
        Assert.Equal(new[] { false, true, false }, await Each(workflows.IsWorkflowGlobalAsync));
        // Project 1 is the seeded one. An unknown id gives null rather than throwing.
        Assert.Equal(api.WorkingFolder, (await projects.GetByIdAsync(1)).WorkingFolder);
        Assert.Null(await projects.GetByIdAsync(9));
    }

    [Fact]
    public async Task SecurityLookups_StayWithinTheTenant_AndSkipLockedGroups()
    {
        using var api = ApiFactory.Seeded();
        // READER has two claims and WRITER none, so both the count and the empty case are checked.
        var role = new SecurityRole { NormalizedName = "READER", Claims = [new SecurityRoleClaim(), new SecurityRoleClaim()] };
        var other = new SecurityRole { NormalizedName = "WRITER" };
        api.Db(db =>
        {
            // In the fresh database tenant t1 gets id 1. Group g1 grants READER; g2 is locked.
            db.AddRange(role, other, new Tenants { TenantId = "t1" },
                new SecurityGroup { GroupExtId = "g1", TenantId = "t1", GroupRoles = [new SecurityGroupRole { Role = role }] },
                new SecurityGroup { GroupExtId = "g2", TenantId = "t1", IsLocked = true });
            db.SaveChanges();
        });
        using var scope = api.Services.CreateScope();
        var security = Service<ISecurityRepository>(scope);

        // role.Id is read after the Db call saved the role, so it holds the generated key.
        var created = await security.CreateUserAsync(new SecurityUser { UserExtId = "u1", TenantId = "t1", UserRoles = [new SecurityUserRole { RoleId = role.Id }] });

        // A new scope, so the user and its roles are read back from the database, not from the
        // context that created them.
        using var readScope = api.Services.CreateScope();
        security = Service<ISecurityRepository>(readScope);
        var user = await security.GetUserByIdWithRolesAsync("u1", "t1");
        Assert.Equal(created.Id, user.Id);
        Assert.Equal(role.Id, Assert.Single(user.UserRoles).RoleId);
        // The same external id under another tenant finds nothing.
        Assert.Null(await security.GetUserByIdWithRolesAsync("u1", "t2"));
        Assert.Equal(2, (await security.GetRoleClaimsByIdAsync(role.Id)).Count);
        Assert.Empty(await security.GetRoleClaimsByIdAsync(other.Id));
        Assert.Single((await security.GetSecurityGroupByIdAndTenantAsync("g1", "t1")).GroupRoles);
        // g2 exists in t1 but is locked, so the lookup returns null.
        Assert.Null(await security.GetSecurityGroupByIdAndTenantAsync("g2", "t1"));
        Assert.Null(await security.GetSecurityGroupByIdAndTenantAsync("g1", "t2"));
        // Returns the tenant's row id, which is 1 here.
        Assert.Equal(1, await security.GetTenantByExternalIdAsync("t1"));
        Assert.Null(await security.GetTenantByExternalIdAsync("t2"));
    }

    [Fact]
    public async Task CreateDocProcessReprocess_RepointsTheStoredDocProcess_AndKeepsItAsBck()
    {
        using var api = ApiFactory.Seeded();
        using var scope = api.Services.CreateScope();
        // metaDataPath is the doc1 folder. It holds page1.png and, once created below, the z
        // subfolder with the stored json.
        string metaDataPath = Path.GetDirectoryName(api.WriteFile("API/dm/doc1/page1.png", "png"))!;
        string pdf = api.WriteFile("API/dm/doc1/new.pdf", "%PDF");
        var stored = new BaseDocumentProcess();
        // Gives the stored job folders under wf/old, away from the metadata folder, so the
        // reprocess has to rewrite its paths.
        stored.GenerateWorkingFolder(Path.Combine(api.WorkingFolder, "old"), "session", "0");
        // The medium points at three old places: the attachment folder, the account temp folder
        // for the OCR file, and the session folder for the validation page.
        var medium = new Medium(Path.Combine(stored.AttachmentWorkingFolder, "old.pdf"))
        {
            OcrResultsExportFile = Path.Combine(stored.AccountTempFolder, "ocr.xml"),
            ValidationPages = [new Medium(Path.Combine(stored.SessionWorkingFolder, "page1.png"))]
        };
        stored.Attachments.Add(new WorkflowDocument("old.pdf", medium));
        string jsonFile = Path.Combine(Directory.CreateDirectory(Path.Combine(metaDataPath, "z")).FullName, "doc.json");
        // Written as z/doc.json under metaDataPath through the program's own IFileService.
        Service<IFileService>(scope).SerializeDocProcess(jsonFile, stored);

        // OldState 4 and the tags "a|b" come back below as OldDocumentStateExternal and as the tag
        // list split on '|'.
        var result = (BaseDocumentProcess)await Service<IDocProcessCreator>(scope).CreateDocProcessReprocessAsync(new CreateProcessReprocessRequestDto
        {
            MetaDataPath = metaDataPath, PdfFilePath = pdf, TagDescription = "Tag", DossierId = 7, DossierName = "D",
            OldState = 4, UserFileName = "New name", DocumentTags = "a|b"
        }, api.Account.AccountGuid, api.Workflow.ObjectGuid, Path.Combine(api.WorkingFolder, "API"));

        var document = Assert.Single(result.Attachments);
        var redirected = Assert.Single(document.Media);
        // Both the current and the unmodified file name now point at the new PDF.
        Assert.Equal((pdf, pdf), (redirected.FileName, redirected.FileNameUnmodified));
        // The OCR file is now looked for beside the json, in z.
        Assert.Equal(Path.Combine(metaDataPath, "z", "ocr.xml"), redirected.OcrResultsExportFile);
        // The validation page is now looked for directly in the metadata folder, where page1.png
        // was written.
        Assert.Equal(Path.Combine(metaDataPath, "page1.png"), Assert.Single(redirected.ValidationPages).FileName);
        Assert.Equal(("New name", 4), (document.UserFileName, result.OldDocumentStateExternal));
        Assert.Equal(["a", "b"], document.DocumentTags);
        // The new session folder lies under the API folder passed as the last argument.
        Assert.StartsWith(Path.Combine(api.WorkingFolder, "API"), result.SessionWorkingFolder);
        // doc.json.bck holds the repointed job, which no longer names the old session folder, and
        // doc.json itself is removed.
        Assert.DoesNotContain(stored.SessionWorkingFolder, File.ReadAllText(jsonFile + ".bck"));
        Assert.False(File.Exists(jsonFile));
    }
}
