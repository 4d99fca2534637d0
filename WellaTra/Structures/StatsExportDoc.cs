namespace CECommon.Structures;

/// <summary>
/// The statistics record of an exported document, with its archived pages; the connector's
/// subtype is stored in StatsExportDocType.
/// </summary>
public abstract class StatsExportDoc
{
    public int Id { get; set; }
    public int StatsExportBatchId { get; set; }
    public StatsExportBatch StatsExportBatch { get; set; } = null!;
    public List<ArchivedDocStruct> ArchivedImpPages { get; set; } = [];
}

/// <summary>
/// An exported document of the plug-in connectors.
/// </summary>
public class PluginDocStruct : StatsExportDoc
{
}
