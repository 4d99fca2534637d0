/*
 * Tests the export route end to end. Each test builds the real API on its own database and an
 * in-memory Files.Stub host, and places files in the dossier folder the stub serves. It then posts
 * an export request and checks the stored process, the attachment written to the job's working
 * folder, and that the served files were deleted. The API reaches the stub through the handler
 * given to ApiFactory. The request's tenant and dossier id 7 match the folder the constructor
 * creates.
 */
using System.Net;
using System.Net.Http.Json;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using CECommon;
using CECommon.Structures;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Brateria.Enterprise.External.Tests;

/// <summary>
/// The export job, with the stand-in Files service reached through its in-memory handler.
/// </summary>
public class ExportTests : IDisposable
{
    /// <summary>
    /// Static, so every test in the class uses the same tenant id. Each test still gets fresh
    /// folders under its own ApiFactory root.
    /// </summary>
    private static readonly Guid TenantId = Guid.NewGuid();
    private readonly WebApplicationFactory<Files.Stub.Program> _files;
    private readonly ApiFactory _api;
    private readonly string _dossierFolder;

    public ExportTests()
    {
        // The lambda reads _files only when the API builds its HttpClient, which is after the
        // constructor has assigned _files. The null-forgiving operator covers that order.
        _api = ApiFactory.Seeded(() => _files!.Server.CreateHandler());
        string exportFolder = Path.Combine(_api.Root, "files");
        _files = new WebApplicationFactory<Files.Stub.Program>()
            .WithWebHostBuilder(builder => builder.UseSetting("ExportFolder", exportFolder));
        // Follows the stub's <ExportFolder>/<virtualTenantId>/<dossierId> layout for the dossierId
        // 7 that Export sends.
        _dossierFolder = Directory.CreateDirectory(Path.Combine(exportFolder, TenantId.ToString(), "7")).FullName;
    }

    public void Dispose()
    {
        _files.Dispose();
        _api.Dispose();
    }

    private byte[] Serve(string fileName)
    {
        // Random 16 bytes, so a wrong file or a wrong part order shows up as a byte mismatch.
        byte[] content = Guid.NewGuid().ToByteArray();
        File.WriteAllBytes(Path.Combine(_dossierFolder, fileName), content);
        return content;
    }

    /// <summary>
    /// The ids 1 refer to the single project, account and workflow that ApiFactory.Seeded creates.
    /// A partCount of 1 fetches the plain file; 3 fetches parts .001 to .003.
    /// </summary>
    private Task<HttpResponseMessage> Export(int partCount) =>
        _api.CreateClient().PostAsJsonAsync("api/enterprise/v1/process/exporting", new
        {
            process = new { projectId = 1, accountId = 1, workflowId = 1, dossierId = 7, dossierName = "D", virtualTenantId = TenantId, fileName = "export.zip", partCount }
        });

    private BaseDocumentProcess CommittedBatch(HttpResponseMessage response)
    {
        int id = response.Content.ReadFromJsonAsync<CreateProcessExportResponseDto>().Result!.ProcessId;
        var process = _api.Db(db => db.Processes.Single(p => p.Id == id));
        Assert.Equal(ActivityStates.Waiting, process.ActivityState);
        return Crypto.DeserializeDocProcess<BaseDocumentProcess>(process.ExternalProcessObjectPath!);
    }

    [Fact]
    public async Task Export_StoresTheServedFileAsTheAttachment_AndCleansItUp()
    {
        byte[] served = Serve("export.zip");

        var batch = CommittedBatch(await Export(1));

        string attachment = Path.Combine(batch.AttachmentWorkingFolder, "1.zip");
        Assert.Equal(served, File.ReadAllBytes(attachment));
        // The batch has exactly one child, and that child's single medium is the attachment file.
        Assert.Equal(attachment, Assert.Single(Assert.Single(batch.Info!.Children).Media).FileName);
        Assert.Empty(Directory.GetFiles(_dossierFolder));
    }

    [Fact]
    public async Task Export_JoinsThePartsInOrder_AndRemovesThem()
    {
        byte[][] parts = [Serve("export.zip.001"), Serve("export.zip.002"), Serve("export.zip.003")];

        var batch = CommittedBatch(await Export(3));

        // The three parts are concatenated in the order 001, 002, 003.
        Assert.Equal(parts.SelectMany(part => part), File.ReadAllBytes(Path.Combine(batch.AttachmentWorkingFolder, "1.zip")));
        // Only the joined file remains in the attachment folder; no part files are left there.
        Assert.Equal(["1.zip"], Directory.GetFiles(batch.AttachmentWorkingFolder).Select(Path.GetFileName));
        Assert.Empty(Directory.GetFiles(_dossierFolder));
    }

    [Fact]
    public async Task Export_OfADossierTheServiceDoesNotHold_CreatesNoProcess()
    {
        var response = await Export(1);

        // Nothing is served for dossier 7, so the route answers 500 and leaves no process row
        // behind.
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.False(_api.Db(db => db.Processes.Any()));
    }
}
