// Stand-in for the Files service's contract package, which can't be had here: only the members this program uses.
namespace Brateria.Files.Contracts.V1.File.Query;

/// <summary>
/// Asks the Files service for one file of a dossier's export; PartId is the three-digit part
/// suffix, or null for a file that is not split.
/// </summary>
public class ExternalSystemGetExportDownloadQuery
{
    public int DossierId { get; set; }
    public string FileName { get; set; } = null!;
    public string? PartId { get; set; }
    public Guid? VirtualTenantId { get; set; }
}
