using System.Data;
using CECommon.Structures;
using MediatR;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Extensions;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Repository;
using Brateria.Enterprise.External.Resources;

namespace Brateria.Enterprise.External.V1.Process.CommandHandlers
{
    /// <summary>
    /// Handles the process to modify the tag of a process that requires them to be updated.
    /// </summary>
    public class UpdateProcessCommandHandler : IRequestHandler<UpdateProcessTagsCommand>
    {
        private readonly IProcessRepository _processRepository;

        /// <summary>
        /// Instance of the handler for the command to modify a process tag.
        /// </summary>
        /// <param name="processRepository">The repository for handling process data.</param>
        /// <exception cref="ArgumentNullException">Thrown when the processRepository is null/not instantiated in the parent constructor.</exception>
        public UpdateProcessCommandHandler(IProcessRepository processRepository)
        {
            _processRepository = processRepository ?? throw new ArgumentNullException(nameof(processRepository));
        }

        /// <summary>
        /// Handles the request to modify a process's tag that needs to be updated.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="RequiredPropertyIsNullException">There are required properties missing for this request.</exception>
        /// <exception cref="DBConcurrencyException">The process was not found at the time of execution.</exception>
        public async Task Handle(UpdateProcessTagsCommand request, CancellationToken cancellationToken)
        {
            if (request.Process == null)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process));
            }

            if (!request.Process.Id.HasValue)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process.Id));
            }

            // A missing row is reported as DBConcurrencyException because the id was supplied by
            // the caller and is taken to have been deleted since.
            CECommon.Structures.Process? dbProcess = await _processRepository.GetByIdAsync(request.Process.Id.Value) ?? throw new DBConcurrencyException(ExceptionMessages.ProcessWithIdDoesNotExistAnymore.FormatWith(request.Process.Id));

            // All six fields are overwritten, including with null. A caller that leaves a tag out
            // therefore clears it rather than keeping the old value.
            dbProcess.ProcessTagDescription = request.Process.ProcessTagDescription;
            dbProcess.ProcessTag1 = request.Process.ProcessTag1;
            dbProcess.ProcessTag2 = request.Process.ProcessTag2;
            dbProcess.ProcessTag3 = request.Process.ProcessTag3;
            dbProcess.ProcessTag4 = request.Process.ProcessTag4;
            dbProcess.ProcessTag5 = request.Process.ProcessTag5;

            await _processRepository.UpdateAsync(dbProcess);
        }
    }
}
