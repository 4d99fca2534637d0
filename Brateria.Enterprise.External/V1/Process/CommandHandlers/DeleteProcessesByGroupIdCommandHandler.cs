/*
 * Deletes every process of a group and returns the deleted ids, answering with an empty list when
 * the group has none.
 */
using MediatR;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Repository;
using System.Threading;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.V1.Process.CommandHandlers
{
    /// <summary>
    /// Handler for <see cref="DeleteProcessesByGroupIdCommand"/>.
    /// Deletes all processes for a given GroupId and returns the list of deleted ids.
    /// </summary>
    public class DeleteProcessesByGroupIdCommandHandler : IRequestHandler<DeleteProcessesByGroupIdCommand, DeleteProcessesByGroupIdResponseDto>
    {
        private readonly IProcessRepository _processRepository;

        public DeleteProcessesByGroupIdCommandHandler(IProcessRepository processRepository)
        {
            _processRepository = processRepository ?? throw new ArgumentNullException(nameof(processRepository));
        }

        public async Task<DeleteProcessesByGroupIdResponseDto> Handle(DeleteProcessesByGroupIdCommand request, CancellationToken cancellationToken)
        {
            // A missing GroupId is rejected before any repository call.
            if (!request.GroupId.HasValue)
            {
                throw new RequiredPropertyIsNullException(nameof(request.GroupId));
            }

            // The group's processes are loaded and listed only to count them; their contents are
            // not used further.
            var entities = (await _processRepository.GetByGroupIdAsync(request.GroupId.Value)).ToList();
            if (entities.Count == 0)
            {
                // For an empty group the delete call is skipped and an empty, non-null list is
                // returned.
                return new DeleteProcessesByGroupIdResponseDto { DeletedProcessIds = new List<int>() };
            }

            var response = new DeleteProcessesByGroupIdResponseDto();
            // The ids in the response come from DeleteByGroupIdAsync itself, not from the list
            // loaded above.
            response.DeletedProcessIds = await _processRepository.DeleteByGroupIdAsync(request.GroupId.Value);
            return response;
        }
    }
}
