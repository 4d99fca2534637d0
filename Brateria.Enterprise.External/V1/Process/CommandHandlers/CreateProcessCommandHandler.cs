/*
 * Creates an external process record from a create-process command. It checks that workflow,
 * account and project ids are present, loads the account and workflow, requires both to belong to
 * the same project, and confines the file and metadata paths to that project's working folder. It
 * then builds a document-process description under an API import folder, creates the process
 * entity, and stores it as Pending. The description is serialized to a batch.json file before the
 * repository commits. The description carries the imported object id, which is read from the
 * process only after it has been stored, and that fixes the order of these last steps.
 */
using CECommon.Interfaces;
using CECommon.Structures;
using MediatR;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Extensions;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Exceptions;
using Brateria.Enterprise.External.Repository;
using Brateria.Enterprise.External.Resources;
using Brateria.Enterprise.External.Services;
using Brateria.Enterprise.External.V1.Process.Creators;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.V1.Process.CommandHandlers
{
    public class CreateProcessCommandHandler : IRequestHandler<CreateProcessCommand, CreateProcessResponseDto>
    {
        private readonly IProcessRepository _processRepository;
        private readonly IAccountRepository _accountRepository;
        private readonly IWorkflowRepository _workflowRepository;
        /// <summary>
        /// Maps the request DTO to the process entity that the repository stores.
        /// </summary>
        private readonly ICreator<CreateProcessRequestDto, CECommon.Structures.Process> _processCreator;
        private readonly IDocProcessCreator _docProcessCreator;
        private readonly IFileService _fileService;
        private readonly IApiCallerContext _apiCallerContext;
        /// <summary>
        /// Checks request paths against the project's working folder; Handle replaces each request
        /// path with what this guard returns.
        /// </summary>
        private readonly IDossierManagerSharedFileStorePathGuard _sharedFileStorePathGuard;

        public CreateProcessCommandHandler(
            IProcessRepository processRepository,
            IAccountRepository accountRepository,
            IWorkflowRepository workflowRepository,
            ICreator<CreateProcessRequestDto, CECommon.Structures.Process> processCreator,
            IDocProcessCreator docProcessCreator,
            IFileService fileService,
            IApiCallerContext apiCallerContext,
            IDossierManagerSharedFileStorePathGuard sharedFileStorePathGuard
            )
        {
            // Each dependency is required, so a missing registration fails at construction rather
            // than partway through Handle.
            _processRepository = processRepository ??
                throw new ArgumentNullException(nameof(processRepository));
            _accountRepository = accountRepository ??
                throw new ArgumentNullException(nameof(accountRepository));
            _workflowRepository = workflowRepository ??
                throw new ArgumentNullException(nameof(workflowRepository));
            _processCreator = processCreator ??
                throw new ArgumentNullException(nameof(processCreator));
            _docProcessCreator = docProcessCreator ??
                throw new ArgumentNullException(nameof(docProcessCreator));
            _fileService = fileService ??
                throw new ArgumentNullException(nameof(fileService));
            _apiCallerContext = apiCallerContext ??
                throw new ArgumentNullException(nameof(apiCallerContext));
            _sharedFileStorePathGuard = sharedFileStorePathGuard ??
                throw new ArgumentNullException(nameof(sharedFileStorePathGuard));
        }

        public async Task<CreateProcessResponseDto> Handle(CreateProcessCommand request, CancellationToken cancellationToken)
        {
            try
            {
                // CreateProcessRequestDtoValidator rejects only explicit zeros and lets null ids
                // through, so these HasValue checks are what enforce presence of the process,
                // workflow, account and project ids.
                if (request.Process == null)
                    throw new RequiredPropertyIsNullException(nameof(request.Process));

                if (!request.Process.WorkflowId.HasValue)
                    throw new RequiredPropertyIsNullException(nameof(request.Process.WorkflowId));

                if (!request.Process.AccountId.HasValue)
                    throw new RequiredPropertyIsNullException(nameof(request.Process.AccountId));

                if (!request.Process.ProjectId.HasValue)
                    throw new RequiredPropertyIsNullException(nameof(request.Process.ProjectId));

                // The account is loaded with its project, whose id and working folder are used
                // below. A missing account becomes a validation error on AccountId, e.g. id 7
                // gives the not-found message formatted with 7.
                CECommon.Structures.Accounts account = await _accountRepository.GetByIdWithProjectAsync(request.Process.AccountId.Value);

                if (account == null)
                    throw new CustomValidationException(
                        new ValidationError(
                            nameof(request.Process.AccountId),
                            ExceptionMessages.AccountWithIdDoesNotExist
                            .FormatWith(request.Process.AccountId.Value)));

                CECommon.Structures.Workflows flow = await _workflowRepository.GetByIdWithProjectAsync(request.Process.WorkflowId.Value);

                if (flow == null)
                    throw new CustomValidationException(
                        new ValidationError(
                            nameof(request.Process.WorkflowId),
                            ExceptionMessages.WorkflowWithIdDoesNotExist
                            .FormatWith(request.Process.WorkflowId.Value)));

                // Account and workflow must share one project because the paths below are confined
                // to the account's project folder while the document process also references the
                // workflow; a mismatch is reported against WorkflowId.
                if (flow.Project.Id != account.Project.Id)
                    throw new CustomValidationException(
                        new ValidationError(
                            nameof(request.Process.WorkflowId),
                            ExceptionMessages.AccountAndFlowMustHaveSameProject));

                string sharedFileStoreRoot = account.Project.WorkingFolder;
                // FilePath is required and MetaDataPath optional; both are checked against the
                // working folder and overwritten with the guard's result, so every later step uses
                // the guarded values.
                request.Process.FilePath = _sharedFileStorePathGuard.ValidateRequiredPath(
                    nameof(request.Process.FilePath),
                    request.Process.FilePath,
                    sharedFileStoreRoot);
                request.Process.MetaDataPath = _sharedFileStorePathGuard.ValidateOptionalPath(
                    nameof(request.Process.MetaDataPath),
                    request.Process.MetaDataPath,
                    sharedFileStoreRoot);

                // For a WorkingFolder of D:\Proj this gives D:\Proj\API, the folder handed to the
                // document-process creator.
                string apiImportFolder = Path.Combine(account.Project.WorkingFolder, "API");
                IDocumentProcess docProcess = await _docProcessCreator.CreateDocProcessAsync(
                    request.Process,
                    account.AccountGuid,
                    flow.ObjectGuid,
                    apiImportFolder
                );

                // Built from the folder the created document process reports rather than from
                // apiImportFolder, so the batch file follows whatever folder the creator settled
                // on.
                string objectPath = Path.Combine(docProcess.ApiImportFolder, "batch.json");

                CECommon.Structures.Process process = await _processCreator.CreateAsync(request.Process);
                process.ExternalProcessObjectPath = objectPath;

                // Overrides any state the creator set, so a newly created process always starts
                // Pending.
                process.ActivityState = CECommon.ActivityStates.Pending;

                // Stores the process with the account's temp folder and the caller's display name;
                // nothing is final until CommitAsync below.
                await _processRepository.CreateAsync(
                    process,
                    docProcess.AccountTempFolder.ToString(),
                    _apiCallerContext.GetUserDisplayName());

                // The .Value call throws if the stored process has no imported object id, so this
                // line must follow CreateAsync and precede serialization.
                docProcess.ImportedObjectId = process.ImportedObjectId.Value;

                // The description file is written before CommitAsync, so if writing throws, the
                // commit is skipped.
                _fileService.SerializeDocProcess(objectPath, docProcess);
                await _processRepository.CommitAsync(process.Id);

                return new CreateProcessResponseDto
                {
                    ProcessId = process.Id
                };
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
