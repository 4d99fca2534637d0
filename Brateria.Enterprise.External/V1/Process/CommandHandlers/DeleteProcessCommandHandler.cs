/*
 * Deletes one process by id and refuses a request whose id is missing.
 */
using MediatR;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Repository;

namespace Brateria.Enterprise.External.V1.Process.CommandHandlers
{
    internal class DeleteProcessCommandHandler : IRequestHandler<DeleteProcessCommand>
    {
        private readonly IProcessRepository _processRepository;

        /// <summary>
        /// The repository is required; a null one throws ArgumentNullException.
        /// </summary>
        public DeleteProcessCommandHandler(IProcessRepository processRepository)
        {
            _processRepository = processRepository ?? throw new ArgumentNullException(nameof(processRepository));
        }

        /// <summary>
        /// A missing Id is rejected with RequiredPropertyIsNullException before the repository is
        /// called; otherwise the deletion is left entirely to DeleteByIdAsync.
        /// </summary>
        public async Task Handle(DeleteProcessCommand request, CancellationToken cancellationToken)
        {
            if (!request.Id.HasValue)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Id));
            }

            await _processRepository.DeleteByIdAsync(request.Id.Value);
        }
    }
}
