using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Creates a process that reprocesses one dossier document.
/// </summary>
public class CreateProcessReprocessCommand : IRequest<CreateProcessReprocessResponseDto>
{
    public CreateProcessReprocessRequestDto? Process { get; set; }
}
