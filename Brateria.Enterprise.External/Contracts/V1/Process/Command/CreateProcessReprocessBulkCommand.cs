using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Creates one reprocess process for each document of a dossier, all or none.
/// </summary>
public class CreateProcessReprocessBulkCommand : IRequest<CreateProcessReprocessBulkResponseDto>
{
    public CreateProcessReprocessBulkRequestDto? Process { get; set; }
}
