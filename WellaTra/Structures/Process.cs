/*
 * Entity for one workflow job. Nullable foreign keys with their navigation properties link it to a
 * project, account, workflow, profile, service, execution container, import source and parent
 * process. Times, license counts, priority, states and free-text tags describe its run. The two
 * MaxLength attributes bound LastActiveUser to 255 characters and ExtraProperties to 4000.
 */
using System.ComponentModel.DataAnnotations;

namespace CECommon.Structures;

/// <summary>
/// One job of the workflow engine: a row of Processes, with its steps.
/// </summary>
public class Process
{
    public int Id { get; set; }
    public int? ProjectId { get; set; }
    public Projects? Project { get; set; }
    public int? AccountId { get; set; }
    public Accounts? Account { get; set; }
    public int? WorkflowId { get; set; }
    public Workflows? Workflow { get; set; }
    public int? ProfileId { get; set; }
    public Profiles? Profile { get; set; }
    public int? ServerId { get; set; }
    public Services? Service { get; set; }
    public int? ExecutionContainerId { get; set; }
    public ExecutionContainers? ExecutionContainer { get; set; }
    public int? ImportedObjectId { get; set; }
    public ImportedObject? ImportedObject { get; set; }
    /// <summary>
    /// ParentProcessId and ChildProcesses make processes a tree: a child points at its parent, and
    /// the parent's list holds its children.
    /// </summary>
    public int? ParentProcessId { get; set; }
    public Process? ParentProcess { get; set; }
    public List<Process> ChildProcesses { get; set; } = [];
    public SecurityUser? CreationUser { get; set; }
    public List<ProcessStep> ProcessSteps { get; set; } = [];

    public DateTime StartDownloadTime { get; set; }
    public DateTime EndDownloadTime { get; set; }
    public DateTime StartProcessTime { get; set; }
    public DateTime EndProcessTime { get; set; }
    public DateTime LastUpdateTime { get; set; }
    public int LicenseCount { get; set; }
    public int AdvLicenseCount { get; set; }
    public int Priority { get; set; }
    public Guid? GroupId { get; set; }
    /// <summary>
    /// Once an export has been committed, this is ActivityStates.Waiting, as the export tests
    /// check.
    /// </summary>
    public ActivityStates ActivityState { get; set; }
    public ActivityTypes ActivityType { get; set; }
    public ProcessStates ProcessState { get; set; }
    public string? Version { get; set; }
    public string? ProcessNote { get; set; }
    public string? ProcessTagDescription { get; set; }
    public string? ProcessTag1 { get; set; }
    public string? ProcessTag2 { get; set; }
    public string? ProcessTag3 { get; set; }
    public string? ProcessTag4 { get; set; }
    public string? ProcessTag5 { get; set; }
    public string? AccessLabel { get; set; }
    public string? CallbackUri { get; set; }
    /// <summary>
    /// The export tests pass this value to Crypto.DeserializeDocProcess to get the job's
    /// BaseDocumentProcess back.
    /// </summary>
    public string? ExternalProcessObjectPath { get; set; }
    public bool IsDossierManagerProcess { get; set; }

    [MaxLength(255)]
    public string? LastActiveUser { get; set; }

    public Guid? DossierDocumentParentId { get; set; }

    [MaxLength(4000)]
    public string? ExtraProperties { get; set; }

    public bool DossierDocumentIsExcluded { get; set; }
    public bool DossierDocumentIsParent { get; set; }
    public bool SkipValidationWhenValid { get; set; }
}
