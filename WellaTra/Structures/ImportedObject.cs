/*
 * Entity for an import source: its name, times received and last modified, type, and the
 * attachments, processes and statistics records that point back to it.
 */
namespace CECommon.Structures;

/// <summary>
/// What a process was imported from.
/// </summary>
public class ImportedObject
{
    public int Id { get; set; }
    public string Name { get; set; } = null!;
    public DateTime DateReceived { get; set; }
    public DateTime DateLastModified { get; set; }
    public ImportObjectTypes ObjectType { get; set; }
    public List<Attachments> Attachments { get; set; } = [];
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
