using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Query;

/// <summary>
/// Gets one process; the answer is null when no process has the id.
/// </summary>
public class GetProcessByIdQuery : IRequest<GetProcessResponseDto?>
{
    public int? Id { get; set; }
}
