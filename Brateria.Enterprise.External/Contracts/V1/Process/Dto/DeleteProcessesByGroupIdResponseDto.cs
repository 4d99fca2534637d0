namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// The ids of the deleted processes.
/// </summary>
public class DeleteProcessesByGroupIdResponseDto
{
    public List<int> DeletedProcessIds { get; set; } = [];
}
