// Stand-in for the Files service's contract package, which can't be had here: only the members this program uses.
namespace Brateria.Files.Contracts.V1.File.Dto;

/// <summary>
/// Names the export whose file and parts the Files service may delete.
/// </summary>
public class CleanupExportRequestDto
{
    public int DossierId { get; set; }
    public string FileName { get; set; } = null!;
    public Guid? VirtualTenantId { get; set; }
}
