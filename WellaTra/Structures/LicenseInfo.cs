namespace CECommon.Structures;

/// <summary>
/// A row of LicenseInfos.
/// </summary>
public class LicenseInfo
{
    public int Id { get; set; }
}
