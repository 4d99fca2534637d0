namespace CECommon.Structures;

/// <summary>
/// A file that came with an imported object.
/// </summary>
public class Attachments
{
    public int Id { get; set; }
    public string? AttachmentName { get; set; }
    public int ImportedObjectId { get; set; }
    public ImportedObject ImportedObject { get; set; } = null!;
}
