namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// The id of the created export process.
/// </summary>
public class CreateProcessExportResponseDto
{
    public int ProcessId { get; set; }
}
