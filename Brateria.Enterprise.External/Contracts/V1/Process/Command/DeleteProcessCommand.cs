using MediatR;

namespace Brateria.Enterprise.External.Contracts.V1.Process.Command;

/// <summary>
/// Deletes one process.
/// </summary>
public class DeleteProcessCommand : IRequest
{
    public int? Id { get; set; }
}
