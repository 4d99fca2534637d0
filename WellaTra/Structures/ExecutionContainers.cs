namespace CECommon.Structures;

/// <summary>
/// A container that processes run in.
/// </summary>
public class ExecutionContainers
{
    public int Id { get; set; }
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
