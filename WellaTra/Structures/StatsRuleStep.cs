namespace CECommon.Structures;

/// <summary>
/// The statistics record of a rule run on a process.
/// </summary>
public class StatsRuleStep
{
    public int Id { get; set; }
    public int StatsProcessId { get; set; }
    public StatsProcess StatsProcess { get; set; } = null!;
}
