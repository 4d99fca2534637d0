/*
 * Creates an export process from a request. It checks the required fields, loads the account and
 * workflow with their projects, and requires both to share one project. A document-process object
 * is built for the project's API folder, and the Process entity is built separately from the same
 * request and stored. The stored entity's imported-object id is copied back into the document
 * process, which is then written as batch.json. The commit runs only after the file is written, so
 * the file already carries the id and a failed write means no commit.
 */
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

namespace Brateria.Enterprise.External.V1.Process.CommandHandlers
{
    public class CreateProcessExportCommandHandler : IRequestHandler<CreateProcessExportCommand, CreateProcessExportResponseDto>
    {
        private readonly IProcessRepository _processRepository;
        private readonly IAccountRepository _accountRepository;
        private readonly IWorkflowRepository _workflowRepository;
        /// <summary>
        /// Turns the incoming request DTO into the Process entity that gets stored; the doc-process
        /// creator receives the same DTO.
        /// </summary>
        private readonly ICreator<CreateProcessExportRequestDto, CECommon.Structures.Process> _processCreator;
        private readonly IDocProcessCreator _docProcessCreator;
        private readonly IFileService _fileService;
        private readonly IApiCallerContext _apiCallerContext;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException with that
        /// parameter's name.
        /// </summary>
        public CreateProcessExportCommandHandler(IProcessRepository processRepository, IAccountRepository accountRepository, IWorkflowRepository workflowRepository, ICreator<CreateProcessExportRequestDto, CECommon.Structures.Process> processCreator, IDocProcessCreator docProcessCreator, IFileService fileService, IApiCallerContext apiCallerContext)
        {
            _processRepository = processRepository ?? throw new ArgumentNullException(nameof(processRepository));
            _accountRepository = accountRepository ?? throw new ArgumentNullException(nameof(accountRepository));
            _workflowRepository = workflowRepository ?? throw new ArgumentNullException(nameof(workflowRepository));
            _processCreator = processCreator ?? throw new ArgumentNullException(nameof(processCreator));
            _docProcessCreator = docProcessCreator ?? throw new ArgumentNullException(nameof(docProcessCreator));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _apiCallerContext = apiCallerContext ?? throw new ArgumentNullException(nameof(apiCallerContext));
        }

        public async Task<CreateProcessExportResponseDto> Handle(CreateProcessExportCommand request, CancellationToken cancellationToken)
        {
            try
            {
                if (request.Process == null)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process));
                }

                // The order of these checks sets which missing field is reported first.
                if (!request.Process.WorkflowId.HasValue)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.WorkflowId));
                }

                if (!request.Process.AccountId.HasValue)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.AccountId));
                }

                if (!request.Process.ProjectId.HasValue)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.ProjectId));
                }

                if (!request.Process.DossierId.HasValue)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.DossierId));
                }

                if (!request.Process.VirtualTenantId.HasValue)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.VirtualTenantId));
                }

                // FileName is a reference, so only null is refused here; an empty string passes
                // this check.
                if (request.Process.FileName == null)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.FileName));
                }

                if (!request.Process.PartCount.HasValue)
                {
                    throw new RequiredPropertyIsNullException(nameof(request.Process.PartCount));
                }

                // The account is loaded with its project, whose Id and WorkingFolder are read
                // further down.
                Accounts account = await _accountRepository.GetByIdWithProjectAsync(request.Process.AccountId.Value);
                if (account == null)
                {
                    // An unknown id becomes a validation error keyed to the AccountId field, with
                    // the id formatted into the message.
                    throw new CustomValidationException(new ValidationError(
                        nameof(request.Process.AccountId),
                        ExceptionMessages.AccountWithIdDoesNotExist.FormatWith(request.Process.AccountId.Value)));
                }

                Workflows workflow = await _workflowRepository.GetByIdWithProjectAsync(request.Process.WorkflowId.Value);

                if (workflow == null)
                {
                    throw new CustomValidationException(new ValidationError(
                        nameof(request.Process.WorkflowId),
                        ExceptionMessages.WorkflowWithIdDoesNotExist.FormatWith(request.Process.WorkflowId.Value)));

                }

                // Both project ids come from the loaded entities, not from
                // request.Process.ProjectId. For example, an account in project 4 and a workflow
                // in project 7 are rejected, with the error attached to WorkflowId.
                if (workflow.Project.Id != account.Project.Id)
                {
                    throw new CustomValidationException(new ValidationError(
                        nameof(request.Process.WorkflowId),
                        ExceptionMessages.AccountAndFlowMustHaveSameProject));
                }

                string workingFolder = account.Project.WorkingFolder;
                // For a working folder W this gives W\API on Windows (W/API elsewhere), and the
                // doc process receives it as its base folder.
                string apiImportFolder = Path.Combine(workingFolder, "API");

                // The account and workflow GUIDs are passed rather than the numeric ids; the
                // returned object also provides the account temp folder handed to the repository
                // below.
                CECommon.Interfaces.IDocumentProcess docProcess = await _docProcessCreator.CreateDocProcessExportAsync(request.Process, account.AccountGuid, workflow.ObjectGuid, apiImportFolder);

                // The batch file lies in the import folder that the doc process chose.
                string objectPath = Path.Combine(docProcess.ApiImportFolder, "batch.json");

                CECommon.Structures.Process process = await _processCreator.CreateAsync(request.Process);

                // The stored process records where its batch file lives, which is the same path
                // the serializer writes to below.
                process.ExternalProcessObjectPath = objectPath;
                // The temp folder is passed in string form together with the caller's display
                // name. The next lines read process.ImportedObjectId and process.Id, so they rely
                // on this call having filled them in.
                await _processRepository.CreateAsync(process, docProcess.AccountTempFolder.ToString(), _apiCallerContext.GetUserDisplayName());

                // Reading .Value throws InvalidOperationException if ImportedObjectId is still
                // null, which stops the handler before anything is written to disk or committed.
                docProcess.ImportedObjectId = process.ImportedObjectId.Value;

                // Runs after the id is copied, so the written batch.json contains it.
                _fileService.SerializeDocProcess(objectPath, docProcess);

                // The commit comes last; if serialization throws, this line is not reached.
                await _processRepository.CommitAsync(process.Id);

                return new CreateProcessExportResponseDto() { ProcessId = process.Id };

            }
            catch (Exception)
            {
                // Rethrows the caught exception as it is, keeping its stack trace; nothing is
                // undone here.
                throw;
            }
        }
    }
}
