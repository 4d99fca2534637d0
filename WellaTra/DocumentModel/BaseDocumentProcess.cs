using CECommon.Interfaces;
using CEImport;

namespace CECommon.Structures;

/// <summary>
/// The document process written to batch.json: the session's folders, the imported documents and
/// the settings of the process.
/// </summary>
public class BaseDocumentProcess : IDocumentProcess
{
    public int IndexInMessageCollection { get; set; }
    public List<ImportField> ImportBatchFields { get; set; } = [];
    public string? Version { get; set; }
    public DateTime StartDownloadTime { get; set; }
    public DateTime StartProcessTime { get; set; }
    public string? ProcessTagDescription { get; set; }
    public Guid AccountSettingsId { get; set; }
    public Guid WorkflowId { get; set; }
    public string? ProcessIdExternal { get; set; }
    public string? ProcessCaseIdExternal { get; set; }
    public string? ProcessNameExternal { get; set; }
    public string? TenantIdExternal { get; set; }
    public string? SubSetIdExternal { get; set; }
    public string? TransactionIdExternal { get; set; }
    public int OldDocumentStateExternal { get; set; }
    public bool IsSkipAllBeforeValidation { get; set; }
    public int ImportedObjectId { get; set; }
    public ImportInfo? Info { get; set; }
    public List<WorkflowDocument> OriginalImportedFiles { get; set; } = [];
    public List<WorkflowDocument> Attachments { get; set; } = [];

    public string SessionWorkingFolder { get; set; } = "";
    public string AccountTempFolder { get; set; } = "";
    public string AttachmentWorkingFolder { get; set; } = "";
    public string ApiImportFolder { get; set; } = "";

    /// <summary>
    /// Sets and creates the folders of one session under the working folder: the session folder
    /// itself, which is also the API import folder that holds batch.json, its Temp folder and the
    /// attachment folder of the document at the given index.
    /// </summary>
    public void GenerateWorkingFolder(string workingFolder, string sessionId, string index)
    {
        SessionWorkingFolder = Path.Combine(workingFolder, sessionId);
        ApiImportFolder = SessionWorkingFolder;
        AccountTempFolder = Path.Combine(SessionWorkingFolder, "Temp");
        AttachmentWorkingFolder = Path.Combine(SessionWorkingFolder, index);

        Directory.CreateDirectory(AccountTempFolder);
        Directory.CreateDirectory(AttachmentWorkingFolder);
    }
}
