namespace CECommon.Structures;

/// <summary>
/// A row of ApiImportFields.
/// </summary>
public class ApiImportField
{
    public int Id { get; set; }
}
