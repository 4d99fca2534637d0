/*
 * Serves the query for every process. The handler fetches all Process records from the repository
 * and turns each one into a GetProcessResponseDto through the injected creator. The repository and
 * creator come in through the constructor and are only read afterwards.
 */
using CECommon.Structures;
using MediatR;
using Brateria.Common.Crosscutting.Extensions;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Contracts.V1.Process.Query;
using Brateria.Enterprise.External.Repository;

namespace Brateria.Enterprise.External.V1.Process.QueryHandlers
{
    internal class GetAllProcessesQueryHandler : IRequestHandler<GetAllProcessesQuery, IEnumerable<GetProcessResponseDto>>
    {
        #region Globals

        private readonly IProcessRepository _processRepository;
        private readonly ICreator<CECommon.Structures.Process, GetProcessResponseDto> _processCreator;

        #endregion

        #region Constructors

        public GetAllProcessesQueryHandler(
            IProcessRepository processRepository,
            ICreator<CECommon.Structures.Process, GetProcessResponseDto> processCreator)
        {
            _processRepository = processRepository;
            _processCreator = processCreator;
        }

        #endregion

        #region Implemented Interfaces

        #region IRequestHandler

        public async Task<IEnumerable<GetProcessResponseDto>> Handle(GetAllProcessesQuery request, CancellationToken cancellationToken)
        {
            // Every stored process is loaded at once, with no filter or paging taken from the
            // query.
            var processes = await _processRepository.GetAllProcesses();
            // Each record goes through the same creator type that the single-item handler uses, so
            // both queries return identically shaped DTOs.
            return await processes.SelectAsync(async process => {
                return await _processCreator.CreateAsync(process);    
            });
        }

        #endregion

        #endregion
    }
}
