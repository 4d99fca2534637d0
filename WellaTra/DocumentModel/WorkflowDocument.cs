namespace CECommon.Structures;

/// <summary>
/// One document of a process: its media, its properties and message headers, and what was
/// extracted from it.
/// </summary>
public class WorkflowDocument
{
    public WorkflowDocument()
    {
    }

    /// <summary>
    /// A document named <paramref name="name"/> whose only medium is <paramref name="medium"/>.
    /// </summary>
    public WorkflowDocument(string name, Medium medium)
    {
        Name = name;
        Media = [medium];
    }

    public string? Name { get; set; }
    public List<Medium> Media { get; set; } = [];
    public string? DocumentId { get; set; }
    public string? ParentDocumentId { get; set; }
    public Guid? DocumentIdExternal { get; set; }
    public int? DocumentIdExternalInt { get; set; }
    public string? UserFileName { get; set; }
    public List<string> DocumentTags { get; set; } = [];
    public string? OriginType { get; set; }
    public string? Subject { get; set; }
    public string? PropAuthor { get; set; }
    public string? PropTitle { get; set; }
    public DateTime? PropDateCreated { get; set; }
    public DateTime? PropDateLastSaved { get; set; }
    public string? PropLastSavedBy { get; set; }
    public string? MessageCC { get; set; }
    public string? MessageFrom { get; set; }
    public string? MessageTo { get; set; }
    public string? MessageID { get; set; }
    public DateTime? MessageDateReceived { get; set; }
    public string? MessageThreadIndex { get; set; }
    public string? MessageInReplyTo { get; set; }
    public ExtractionResults ExtractionResults { get; set; } = new();
}
