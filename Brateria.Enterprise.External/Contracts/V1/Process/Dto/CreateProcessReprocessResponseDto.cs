namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// The created reprocess process and where it is validated by hand.
/// </summary>
public class CreateProcessReprocessResponseDto
{
    public int ProcessId { get; set; }
    public Uri ManualValidationUrl { get; set; } = null!;
}
