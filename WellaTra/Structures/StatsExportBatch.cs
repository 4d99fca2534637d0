namespace CECommon.Structures;

/// <summary>
/// The statistics record of an exported batch; the connector's subtype is stored in
/// StatsExportBatchType.
/// </summary>
public abstract class StatsExportBatch
{
    public int Id { get; set; }
    public int StatsProcessId { get; set; }
    public StatsProcess StatsProcess { get; set; } = null!;
    public string? ArchivedMessageFileName { get; set; }
    public string? ArchivedMessageReplyFileName { get; set; }
    public List<StatsExportDoc> StatsExportDocs { get; set; } = [];
}

/// <summary>
/// An exported batch of the plug-in connectors.
/// </summary>
public class PluginBatchStruct : StatsExportBatch
{
}
