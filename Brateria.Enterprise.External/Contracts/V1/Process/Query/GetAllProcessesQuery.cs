using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Query;

/// <summary>
/// Gets every process.
/// </summary>
public class GetAllProcessesQuery : IRequest<IEnumerable<GetProcessResponseDto>>
{
}
