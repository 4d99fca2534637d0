using Brateria.Enterprise.External.Services;
using CECommon.Structures;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using WellaTra;

namespace Brateria.Enterprise.External.Tests;

/// <summary>
/// The real Program on a SQLite file of its own, with a project (its working folder under Root),
/// an active account and an active, API-visible workflow of that account. Given a handler, the
/// Files service is reached through it.
/// </summary>
public sealed class ApiFactory : WebApplicationFactory<Program>
{
    public string Root { get; } = Directory.CreateTempSubdirectory("brateria-").FullName;
    public string WorkingFolder => Path.Combine(Root, "wf");
    public Func<HttpMessageHandler>? FilesHandler { get; init; }
    public Accounts Account { get; private set; } = null!;
    public Workflows Workflow { get; private set; } = null!;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("DatabaseProvider", "Sqlite");
        builder.UseSetting("ConnectionStrings:Enterprise", $"Data Source={Path.Combine(Root, "api.db")};Pooling=False");
        builder.UseSetting("FilesService:BaseUrl", "http://localhost/");
        if (FilesHandler != null)
        {
            builder.ConfigureTestServices(services => services
                .AddHttpClient<IExternalApiService, ExternalApiService>()
                .ConfigurePrimaryHttpMessageHandler(FilesHandler));
        }
    }

    public static ApiFactory Seeded(Func<HttpMessageHandler>? filesHandler = null)
    {
        var factory = new ApiFactory { FilesHandler = filesHandler };
        Directory.CreateDirectory(Path.Combine(factory.WorkingFolder, "API"));
        factory.Db(db =>
        {
            var project = new Projects { ProjectGuid = Guid.NewGuid(), Name = "Project", WorkingFolder = factory.WorkingFolder };
            factory.Account = new Accounts { AccountGuid = Guid.NewGuid(), AccountUserName = "user", IsActive = true, Project = project };
            factory.Workflow = new Workflows
            {
                ObjectGuid = Guid.NewGuid(), Project = project, IsActive = true, IsApiVisible = true,
                AccountGuids = factory.Account.AccountGuid.ToString()
            };
            db.AddRange(factory.Account, factory.Workflow);
            db.SaveChanges();
        });
        return factory;
    }

    /// <summary>
    /// Runs the action on a fresh context of the program's own container.
    /// </summary>
    public void Db(Action<SqlDbContext> action)
    {
        using var scope = Services.CreateScope();
        action(scope.ServiceProvider.GetRequiredService<SqlDbContext>());
    }

    public T Db<T>(Func<SqlDbContext, T> query)
    {
        using var scope = Services.CreateScope();
        return query(scope.ServiceProvider.GetRequiredService<SqlDbContext>());
    }

    /// <summary>
    /// Writes a file under the working folder and returns its path.
    /// </summary>
    public string WriteFile(string relativePath, string content)
    {
        string path = Path.Combine(WorkingFolder, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, content);
        return path;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (Directory.Exists(Root))
        {
            Directory.Delete(Root, recursive: true);
        }
    }
}
