using MediatR;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Overwrites the tag description and the five tags of a process.
/// </summary>
public class UpdateProcessTagsCommand : IRequest
{
    public UpdateProcessTagsDto? Process { get; set; }
}
