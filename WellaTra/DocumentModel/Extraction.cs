using CEActExtraction.Settings;

namespace CECommon.Structures
{
    /// <summary>
    /// The values extracted from a document.
    /// </summary>
    public class ExtractionResults
    {
        public List<ExtractionResult> Results { get; set; } = [];
    }

    /// <summary>
    /// The value of one extraction field.
    /// </summary>
    public class ExtractionResult
    {
        public ExtractionField ExtractionField { get; set; } = new();
        public string? Value { get; set; }
    }

    /// <summary>
    /// A field of the imported batch.
    /// </summary>
    public class ImportField
    {
    }
}

namespace CEActExtraction.Settings
{
    /// <summary>
    /// A field that extraction fills, known by its name.
    /// </summary>
    public class ExtractionField
    {
        public string Name { get; set; } = "";
    }
}
