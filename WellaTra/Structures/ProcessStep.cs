/*
 * Entity for one activity of a process. ProcessId and the required Process navigation tie it to
 * its job. It keeps the activity's id, name, type, state, start and end times, document counts at
 * start and end, user, path and note.
 */
namespace CECommon.Structures;

/// <summary>
/// One activity a process went through, such as its upload.
/// </summary>
public class ProcessStep
{
    public int Id { get; set; }
    public int ProcessId { get; set; }
    public Process Process { get; set; } = null!;
    public Guid ActivityId { get; set; }
    public string? ActivityName { get; set; }
    public ActivityTypes ActivityType { get; set; }
    public ActivityStates State { get; set; }
    public DateTime StartProcessTime { get; set; }
    public DateTime EndProcessTime { get; set; }
    public int DocCountStart { get; set; }
    public int DocCountEnd { get; set; }
    public string? User { get; set; }
    public string? ObjectPath { get; set; }
    public string? Note { get; set; }
}
