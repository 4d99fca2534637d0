namespace CECommon.Structures;

/// <summary>
/// The statistics record of a process step.
/// </summary>
public class StatsProcessStep
{
    public int Id { get; set; }
    public int StatsProcessId { get; set; }
    public StatsProcess StatsProcess { get; set; } = null!;
    public string? User { get; set; }
}
