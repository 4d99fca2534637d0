namespace CECommon.Interfaces;

/// <summary>
/// A document process as the API hands it to the workflow engine through batch.json.
/// </summary>
public interface IDocumentProcess
{
    string ApiImportFolder { get; }
    string AccountTempFolder { get; }
    int ImportedObjectId { get; set; }
}
