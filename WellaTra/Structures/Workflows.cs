namespace CECommon.Structures;

/// <summary>
/// A workflow of a project; AccountGuids lists the accounts it serves.
/// </summary>
public class Workflows
{
    public int Id { get; set; }
    public Guid ObjectGuid { get; set; }
    public int ProjectId { get; set; }
    public Projects Project { get; set; } = null!;
    public string? AccountGuids { get; set; }
    public bool IsActive { get; set; }
    public bool IsApiVisible { get; set; }
    public bool IsGlobal { get; set; }
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
