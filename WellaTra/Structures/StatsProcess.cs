/*
 * Statistics entity that mirrors a process. It has the same nullable keys and navigations to
 * project, account, workflow, profile, service, execution container and import source, plus lists
 * of step, rule-step and export-batch records.
 */
using System.ComponentModel.DataAnnotations;

namespace CECommon.Structures;

/// <summary>
/// The statistics record of a process; its Id is the process's, set by the caller.
/// </summary>
public class StatsProcess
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
    public int? ServiceId { get; set; }
    public Services? Service { get; set; }
    public int? ExecutionContainerId { get; set; }
    public ExecutionContainers? ExecutionContainer { get; set; }
    public int? ImportedObjectId { get; set; }
    public ImportedObject? ImportedObject { get; set; }

    /// <summary>
    /// Has the same 255-character bound as Process.LastActiveUser.
    /// </summary>
    [MaxLength(255)]
    public string? LastActiveUser { get; set; }

    public List<StatsProcessStep> StatsProcessSteps { get; set; } = [];
    public List<StatsRuleStep> StatsRuleSteps { get; set; } = [];
    /// <summary>
    /// The element type is the abstract StatsExportBatch, so entries are connector subtypes such as
    /// PluginBatchStruct.
    /// </summary>
    public List<StatsExportBatch> StatsExportBatches { get; set; } = [];
}
