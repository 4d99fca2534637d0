using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Creates a process from a file in the project's working folder.
/// </summary>
public class CreateProcessCommand : IRequest<CreateProcessResponseDto>
{
    public CreateProcessRequestDto? Process { get; set; }
}
