namespace CECommon.Structures;

/// <summary>
/// An archived page of an exported document.
/// </summary>
public class ArchivedDocStruct
{
    public int Id { get; set; }
    public int BaseDocStructId { get; set; }
    public StatsExportDoc BaseDocStruct { get; set; } = null!;
}
