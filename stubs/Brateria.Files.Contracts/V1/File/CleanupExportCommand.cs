// Stand-in for the Files service's contract package, which can't be had here: only the members this program uses.
using Brateria.Files.Contracts.V1.File.Dto;

namespace Brateria.Files.Contracts.V1.File.Command;

/// <summary>
/// The body of the Files service's export cleanup call.
/// </summary>
public class CleanupExportCommand
{
    public CleanupExportRequestDto CleanupCommand { get; set; } = null!;
}
