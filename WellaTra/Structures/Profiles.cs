namespace CECommon.Structures;

/// <summary>
/// A processing profile of a project.
/// </summary>
public class Profiles
{
    public int Id { get; set; }
    public Guid ProfileGuid { get; set; }
    public int ProjectId { get; set; }
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
