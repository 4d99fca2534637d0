namespace CECommon.Structures;

/// <summary>
/// A project, whose working folder holds the files of its processes.
/// </summary>
public class Projects
{
    public int Id { get; set; }
    public Guid ProjectGuid { get; set; }
    public string Name { get; set; } = null!;
    public string WorkingFolder { get; set; } = null!;
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
