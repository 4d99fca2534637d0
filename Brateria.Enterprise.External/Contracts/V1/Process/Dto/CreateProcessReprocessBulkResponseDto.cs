namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// The process created for each dossier document, and where the first is validated by hand.
/// </summary>
public class CreateProcessReprocessBulkResponseDto
{
    public Dictionary<Guid, int?> DocumentProcessIds { get; set; } = [];
    public Uri ManualValidationUrl { get; set; } = null!;
}
