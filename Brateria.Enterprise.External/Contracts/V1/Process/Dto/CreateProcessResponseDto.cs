namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// The id of the created process.
/// </summary>
public class CreateProcessResponseDto
{
    public int ProcessId { get; set; }
}
