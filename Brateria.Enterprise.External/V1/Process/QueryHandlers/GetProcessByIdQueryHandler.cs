/*
 * Serves a single process by ID. The handler requires an Id, looks the record up in the repository
 * and maps it to a GetProcessResponseDto with the injected creator. A missing Id throws, while an
 * unknown Id yields null rather than an error.
 */
using CECommon.Structures;
using MediatR;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Contracts.V1.Process.Query;
using Brateria.Enterprise.External.Repository;

namespace Brateria.Enterprise.External.V1.Process.QueryHandlers
{
    internal class GetProcessByIdQueryHandler : IRequestHandler<GetProcessByIdQuery, GetProcessResponseDto>
    {
        #region Globals

        private readonly IProcessRepository _processRepository;
        private readonly ICreator<CECommon.Structures.Process, GetProcessResponseDto> _processCreator;

        #endregion

        #region Constructors

        public GetProcessByIdQueryHandler(
            IProcessRepository processRepository,
            ICreator<CECommon.Structures.Process, GetProcessResponseDto> processCreator)
        {
            _processRepository = processRepository;
            _processCreator = processCreator;
        }

        #endregion

        #region Implemented Interfaces

        #region IRequestHandler

        public async Task<GetProcessResponseDto?> Handle(GetProcessByIdQuery request, CancellationToken cancellationToken)
        {
            // The query validator only rules out an Id of 0, so a null Id is caught here instead.
            if (!request.Id.HasValue)
                throw new RequiredPropertyIsNullException(nameof(request.Id));

            var process = await _processRepository.GetByIdAsync(request.Id.Value);

            // A lookup that finds nothing returns null, so callers must treat null as not found.
            if (process is null)
                return null;

            return await _processCreator.CreateAsync(process);
        }

        #endregion

        #endregion
    }
}
