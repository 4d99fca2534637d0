using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Creates a process from a dossier's export, downloaded from the Files service.
/// </summary>
public class CreateProcessExportCommand : IRequest<CreateProcessExportResponseDto>
{
    public CreateProcessExportRequestDto? Process { get; set; }
}
