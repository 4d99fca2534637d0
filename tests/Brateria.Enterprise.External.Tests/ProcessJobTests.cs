/*
 * Tests the process endpoints end to end. Each test starts a fresh seeded API host with
 * ApiFactory.Seeded, writes input files with WriteFile, and calls a route over HTTP. Where there
 * is no route, it sends a MediatR request through a scoped ISender instead. The test then reads
 * the database back with api.Db to check what was stored. Shared helpers build reprocess documents
 * and bulk requests, and AddProcess inserts rows directly so reads, updates and deletes have
 * something to act on.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Contracts.V1.Process.Query;
using CECommon;
using CECommon.Structures;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Brateria.Enterprise.External.Tests;

/// <summary>
/// The process jobs, through the routes of the running API or, where there is no route, the
/// program's own ISender.
/// </summary>
public class ProcessJobTests
{
    private const string Route = "api/enterprise/v1/process";
    /// <summary>
    /// Static, so one tenant id is shared by every test in this class rather than made anew per
    /// test.
    /// </summary>
    private static readonly Guid TenantId = Guid.NewGuid();

    /// <summary>
    /// Covers four metadata forms: a single json file, a zip holding meta/document.json, a folder
    /// holding document.json, and no metadata at all.
    /// </summary>
    [Theory]
    [InlineData("json")]
    [InlineData("zip")]
    [InlineData("folder")]
    [InlineData("none")]
    public async Task CreateProcess_ReadsTheMetadataAndWritesBatchJson(string metadataForm)
    {
        using var api = ApiFactory.Seeded();
        string filePath = api.WriteFile("API/in/doc.pdf", "%PDF");
        const string document = """{"Subject":"From metadata"}""";
        // The zip case is the default arm, so any form not listed goes through Zip.
        string? metaDataPath = metadataForm switch
        {
            "none" => null,
            "json" => api.WriteFile("API/in/meta.json", document),
            "folder" => Path.GetDirectoryName(api.WriteFile("API/in/meta/document.json", document))!,
            _ => Zip(api.WriteFile("API/in/document.json", document)),
        };

        var response = await api.CreateClient().PostAsJsonAsync(Route, new
        {
            process = new
            {
                projectId = 1, accountId = 1, workflowId = 1, dossierId = 7, virtualTenantId = TenantId,
                filePath, metaDataPath, originalFileName = "report", userFileName = "Report", tagDescription = "Tag"
            }
        });

        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        int id = (await response.Content.ReadFromJsonAsync<CreateProcessResponseDto>())!.ProcessId;
        // Both navigations are included in the same query because the assertions below read the
        // imported object and the single step.
        var process = api.Db(db => db.Processes.Include(p => p.ImportedObject).Include(p => p.ProcessSteps).Single(p => p.Id == id));
        Assert.Equal(ActivityStates.Waiting, process.ActivityState);
        Assert.Equal("Upload", Assert.Single(process.ProcessSteps).ActivityName);
        // The batch file is found through ExternalProcessObjectPath; it must name the same
        // imported object, and its temp folder must equal that object's name.
        var batch = Crypto.DeserializeDocProcess<BaseDocumentProcess>(process.ExternalProcessObjectPath!);
        Assert.Equal(process.ImportedObject!.Id, batch.ImportedObjectId);
        Assert.Equal(process.ImportedObject.Name, batch.AccountTempFolder);
        var child = Assert.Single(batch.Info!.Children);
        // The child is expected to be named report.pdf for an originalFileName of report. Subject
        // comes from the metadata only when a metadata path was sent, otherwise it stays null.
        Assert.Equal(("report.pdf", metaDataPath == null ? null : "From metadata", "Report"), (child.Name, child.Subject, child.UserFileName));
    }

    /// <summary>
    /// The zip is written beside the json with the extension changed, and the entry path puts
    /// document.json under meta inside the archive, the same layout as the folder case.
    /// </summary>
    private static string Zip(string documentJson)
    {
        string zipPath = Path.ChangeExtension(documentJson, ".zip");
        // The using disposes the archive when the method ends, which finishes the zip before the
        // caller hands its path to the API.
        using var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create);
        zip.CreateEntryFromFile(documentJson, "meta/document.json");
        return zipPath;
    }

    [Fact]
    public async Task Reprocess_CommitsTheProcessAndAnswersItsValidationUrl()
    {
        using var api = ApiFactory.Seeded();
        // The helper writes dm/doc1/doc1.pdf and uses that folder as the metadata path.
        var request = ReprocessDocument(api, "doc1", Guid.NewGuid());

        var response = await api.CreateClient().PostAsJsonAsync(Route + "/reprocessing", new
        {
            process = new { projectId = 1, accountId = 1, workflowId = 1, dossierId = 7, dossierName = "D", virtualTenantId = TenantId,
                request.DossierDocumentId, request.MetaDataPath, request.PdfFilePath, request.TagDescription, isExcluded = true }
        });

        var body = (await response.Content.ReadFromJsonAsync<CreateProcessReprocessResponseDto>())!;
        Assert.EndsWith($"/zoneselection/{body.ProcessId}", body.ManualValidationUrl.ToString());
        var process = api.Db(db => db.Processes.Single(p => p.Id == body.ProcessId));
        // The tuple checks three stored values at once: activity state Waiting, process state
        // ReorderingInProgress, and the excluded flag sent as true.
        Assert.Equal((ActivityStates.Waiting, ProcessStates.ReorderingInProgress, true), (process.ActivityState, process.ProcessState, process.DossierDocumentIsExcluded));
        // The expected batch path is the metadata folder plus z/batch.json, e.g.
        // dm/doc1/z/batch.json.
        Assert.Equal(Path.Combine(request.MetaDataPath!, "z", "batch.json"), process.ExternalProcessObjectPath);
    }

    /// <summary>
    /// The PDF and its folder are created under dm/{name}, and the name doubles as user file name
    /// and tag.
    /// </summary>
    private static CreateProcessReprocessBulkDocumentDto ReprocessDocument(ApiFactory api, string name, Guid dossierDocumentId)
    {
        string pdf = api.WriteFile($"dm/{name}/{name}.pdf", "%PDF");
        return new CreateProcessReprocessBulkDocumentDto
        {
            DossierDocumentId = dossierDocumentId, MetaDataPath = Path.GetDirectoryName(pdf), PdfFilePath = pdf,
            UserFileName = name, TagDescription = name
        };
    }

    /// <summary>
    /// Unlike the anonymous bodies above, this posts the typed bulk command, so the request shape
    /// follows the contract classes.
    /// </summary>
    private static Task<HttpResponseMessage> PostBulk(ApiFactory api, Guid groupId, params CreateProcessReprocessBulkDocumentDto[] documents)
    {
        // The spread copies the params array into whatever collection type Documents declares.
        return api.CreateClient().PostAsJsonAsync(Route + "/reprocessingbulk", new CreateProcessReprocessBulkCommand
        {
            Process = new CreateProcessReprocessBulkRequestDto
            {
                ProjectId = 1, AccountId = 1, WorkflowId = 1, DossierId = 7, DossierName = "D", VirtualTenantId = TenantId,
                GroupId = groupId, Documents = [.. documents]
            }
        });
    }

    [Fact]
    public async Task ReprocessBulk_CreatesOneProcessPerDocument()
    {
        using var api = ApiFactory.Seeded();
        Guid first = Guid.NewGuid(), second = Guid.NewGuid(), groupId = Guid.NewGuid();

        var response = await PostBulk(api, groupId, ReprocessDocument(api, "doc1", first), ReprocessDocument(api, "doc2", second));

        var ids = (await response.Content.ReadFromJsonAsync<CreateProcessReprocessBulkResponseDto>())!.DocumentProcessIds;
        var processes = api.Db(db => db.Processes.Where(p => p.GroupId == groupId).OrderBy(p => p.Id).ToList());
        // The response maps each DossierDocumentId to its process id. Ordering rows by Id and
        // comparing against [first, second] asserts the processes were created in posting order.
        Assert.Equal([ids[first]!.Value, ids[second]!.Value], processes.Select(p => p.Id));
        Assert.All(processes, p => Assert.Equal(ActivityStates.Waiting, p.ActivityState));
    }

    [Fact]
    public async Task ReprocessBulk_RollsBackEveryProcessWhenOneDocumentFails()
    {
        using var api = ApiFactory.Seeded();
        Guid sameId = Guid.NewGuid();

        // Both documents carry the same DossierDocumentId, so the second one cannot be stored
        // alongside the first.
        var response = await PostBulk(api, Guid.NewGuid(), ReprocessDocument(api, "doc1", sameId), ReprocessDocument(api, "doc2", sameId));

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        // Summing the three counts means a single zero proves all three tables are empty, so
        // nothing from the first document survived.
        Assert.Equal(0, api.Db(db => db.Processes.Count() + db.ImportedObjects.Count() + db.ProcessSteps.Count()));
    }

    [Fact]
    public async Task DeleteByGroup_AnswersTheDeletedIds_AndNothingForAnUnknownGroup()
    {
        using var api = ApiFactory.Seeded();
        Guid groupId = Guid.NewGuid();
        var ids = (await (await PostBulk(api, groupId, ReprocessDocument(api, "doc1", Guid.NewGuid())))
            .Content.ReadFromJsonAsync<CreateProcessReprocessBulkResponseDto>())!.DocumentProcessIds.Values;
        var client = api.CreateClient();

        // DeleteFromJsonAsync throws on a non-success status, so the second call returning proves
        // an unknown group answers success with an empty list rather than 404.
        var deleted = await client.DeleteFromJsonAsync<DeleteProcessesByGroupIdResponseDto>($"{Route}/reprocessingbulk/{groupId}");
        var again = await client.DeleteFromJsonAsync<DeleteProcessesByGroupIdResponseDto>($"{Route}/reprocessingbulk/{groupId}");

        Assert.Equal(ids.Select(id => id!.Value), deleted!.DeletedProcessIds);
        Assert.Empty(again!.DeletedProcessIds);
        Assert.Equal(0, api.Db(db => db.Processes.Count()));
    }

    private static int AddProcess(ApiFactory api, string tag = "Tag")
    {
        // Priority 3 and ProcessTag1 "old" are set so the read and update tests can tell stored
        // values from defaults.
        var process = new Process { ProjectId = 1, AccountId = 1, WorkflowId = 1, Priority = 3, ProcessTagDescription = tag, ProcessTag1 = "old" };
        api.Db(db => { db.Processes.Add(process); db.SaveChanges(); });
        // Id is read after SaveChanges, which fills in the key the database generated.
        return process.Id;
    }

    [Fact]
    public async Task GetById_AnswersTheProcess_And404WhenMissing()
    {
        using var api = ApiFactory.Seeded();
        int id = AddProcess(api);
        var client = api.CreateClient();

        var found = await client.GetFromJsonAsync<GetProcessResponseDto>($"{Route}/GetById?Id={id}");
        // Only one process exists, so id + 1 has no row.
        var missing = await client.GetAsync($"{Route}/GetById?Id={id + 1}");

        // FlowId is expected to carry the WorkflowId of 1 set by AddProcess.
        Assert.Equal((id, 1, "Tag", 3), (found!.Id, found.FlowId!.Value, found.TagDescription, found.Priority));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    /// <summary>
    /// A fresh scope gives each send its own scoped services, which are disposed only after the
    /// awaited request finishes.
    /// </summary>
    private static async Task<T> Send<T>(ApiFactory api, Func<ISender, Task<T>> send)
    {
        using var scope = api.Services.CreateScope();
        return await send(scope.ServiceProvider.GetRequiredService<ISender>());
    }

    [Fact]
    public async Task DeleteProcessCommand_DeletesTheProcess()
    {
        using var api = ApiFactory.Seeded();
        int id = AddProcess(api);

        // The lambda returns 0 only to fit Func<ISender, Task<T>>, since this command's result is
        // not needed.
        await Send(api, async sender => { await sender.Send(new DeleteProcessCommand { Id = id }); return 0; });

        Assert.False(api.Db(db => db.Processes.Any()));
    }

    [Fact]
    public async Task UpdateProcessTagsCommand_PersistsTheTags()
    {
        using var api = ApiFactory.Seeded();
        int id = AddProcess(api);

        await Send(api, async sender =>
        {
            // ProcessTag1 is left unset here, and the assertion expects it to be null afterwards,
            // so the update overwrites "old" rather than keeping it.
            await sender.Send(new UpdateProcessTagsCommand { Process = new UpdateProcessTagsDto { Id = id, ProcessTagDescription = "New", ProcessTag2 = "two" } });
            return 0;
        });

        var process = api.Db(db => db.Processes.Single());
        Assert.Equal(("New", null, "two"), (process.ProcessTagDescription, process.ProcessTag1, process.ProcessTag2));
    }

    [Fact]
    public async Task GetAllProcessesQuery_AnswersEveryProcessInOrder()
    {
        using var api = ApiFactory.Seeded();
        int first = AddProcess(api, "A"), second = AddProcess(api, "B");

        var all = await Send(api, sender => sender.Send(new GetAllProcessesQuery()));

        // The expected order is insertion order, with A's id before B's.
        Assert.Equal([(first, "A"), (second, "B")], all.Select(p => (p.Id, p.TagDescription)));
    }

    /// <summary>
    /// Each row gives the path after Route, the raw JSON body, and the field expected to lead the
    /// errors array; an empty body means the route is called with GET.
    /// </summary>
    public static TheoryData<string, string, string> Refused => new()
    {
        { "GetById?Id=0", "", "Id" },
        { "", """{"process":{"projectId":1,"accountId":1}}""", "WorkflowId" },
        { "reprocessingbulk", """{"process":{"projectId":1,"accountId":1,"workflowId":1,"dossierId":7,"dossierName":" ","virtualTenantId":"3fa85f64-5717-4562-b3fc-2c963f66afa7","documents":[{}]}}""", "Process.DossierName" },
        { "", """{"process":{"projectId":1,"accountId":1,"workflowId":1,"dossierId":7,"filePath":"OUTSIDE","originalFileName":"x","userFileName":"x","tagDescription":"x"}}""", "FilePath" },
        { "reprocessing", """{"process":{"projectId":1,"accountId":1,"workflowId":1,"metaDataPath":"","pdfFilePath":"PDF"}}""", "MetaDataPath" },
        { "", """{"process":{"projectId":1,"accountId":2,"workflowId":1}}""", "AccountId" },
        { "exporting", """{"process":{"projectId":1,"accountId":1,"workflowId":1,"virtualTenantId":"3fa85f64-5717-4562-b3fc-2c963f66afa7","fileName":"e.zip","partCount":1}}""", "DossierId" },
    };

    [Theory]
    [MemberData(nameof(Refused))]
    public async Task RefusedRequests_Answer400WithAnErrorResponse(string path, string body, string field)
    {
        using var api = ApiFactory.Seeded();
        // This file is written straight under Root rather than through WriteFile.
        string outside = Path.Combine(api.Root, "outside.pdf");
        File.WriteAllText(outside, "%PDF");
        body = body.Replace("OUTSIDE", outside).Replace("PDF", api.WriteFile("in/a.pdf", "%PDF"));
        var client = api.CreateClient();

        // Raw StringContent is used so missing or blank fields reach validation exactly as written
        // instead of being filled in by a serializer.
        var response = body == ""
            ? await client.GetAsync($"{Route}/{path}")
            : await client.PostAsync($"{Route}/{path}", new StringContent(body, System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var errors = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("errors");
        // Only the first error's field is compared, so other errors in the array do not affect the
        // result.
        Assert.Equal(field, errors[0].GetProperty("field").GetString());
    }
}
