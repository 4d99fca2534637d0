using CECommon;
using CECommon.Structures;

namespace CEImport;

/// <summary>
/// What was imported for a process: the folder, its dates and fields, and its documents.
/// </summary>
public class ImportInfo
{
    public ImportInfo(ImportObjectTypes objectType)
    {
        ObjectType = objectType;
    }

    public ImportObjectTypes ObjectType { get; set; }
    public string? FolderName { get; set; }
    public string? FolderNameFull { get; set; }
    public DateTime DateCreated { get; set; }
    public DateTime DateReceived { get; set; }
    public List<ImportField> ImportFields { get; set; } = [];
    public List<WorkflowDocument> Children { get; set; } = [];
}
