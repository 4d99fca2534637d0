using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Deletes every process of a group.
/// </summary>
public class DeleteProcessesByGroupIdCommand : IRequest<DeleteProcessesByGroupIdResponseDto>
{
    public Guid? GroupId { get; set; }
}
