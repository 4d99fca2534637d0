namespace CECommon.Structures;

/// <summary>
/// A file of a document, with its OCR results and the page images shown for validation.
/// </summary>
public class Medium
{
    public Medium()
    {
    }

    public Medium(string fileName)
    {
        FileName = fileName;
        FileNameUnmodified = fileName;
    }

    public string? FileName { get; set; }
    public string? FileNameUnmodified { get; set; }
    public string? OcrResultsExportFile { get; set; }
    public List<Medium> ValidationPages { get; set; } = [];
}
