using System.Diagnostics;
using System.Text.Json;
using CECommon.Structures;
using MediatR;
using Microsoft.Extensions.Configuration;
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
    /// <summary>
    /// Handler for the <see cref="CreateProcessReprocessCommand"/> command,
    /// responsible for creating a new reprocessing request in the system from
    /// a manual DossierManager restructuring operation.
    /// </summary>
    public class CreateProcessReprocessCommandHandler : IRequestHandler<CreateProcessReprocessCommand, CreateProcessReprocessResponseDto>
    {
        private readonly IProcessRepository _processRepository;
        private readonly IAccountRepository _accountRepository;
        private readonly IWorkflowRepository _workflowRepository;
        private readonly ICreator<CreateProcessReprocessRequestDto, CECommon.Structures.Process> _processCreator;
        private readonly IDocProcessCreator _docProcessCreator;
        private readonly IFileService _fileService;
        private readonly IApiCallerContext _apiCallerContext;
        private readonly IConfiguration _configuration;
        private readonly IDossierManagerSharedFileStorePathGuard _sharedFileStorePathGuard;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateProcessReprocessCommandHandler"/> class.
        /// </summary>
        /// <param name="processRepository">Repository for persisting processes.</param>
        /// <param name="accountRepository">Repository for retrieving accounts.</param>
        /// <param name="workflowRepository">Repository for retrieving workflows.</param>
        /// <param name="processCreator">Creator for building process entities.</param>
        /// <param name="docProcessCreator">Creator for building document export processes.</param>
        /// <param name="fileService">Service for serializing docprocess to files.</param>
        /// <param name="apiCallerContext">Context containing information about API caller.</param>
        /// <param name="configuration">Application configuration containing portal URL.</param>
        /// <param name="sharedFileStorePathGuard">Validator for Dossiermanager shared store paths.</param>
        public CreateProcessReprocessCommandHandler(IProcessRepository processRepository, IAccountRepository accountRepository, IWorkflowRepository workflowRepository, ICreator<CreateProcessReprocessRequestDto, CECommon.Structures.Process> processCreator, IDocProcessCreator docProcessCreator, IFileService fileService, IApiCallerContext apiCallerContext, IConfiguration configuration, IDossierManagerSharedFileStorePathGuard sharedFileStorePathGuard)
        {
            _processRepository = processRepository ?? throw new ArgumentNullException(nameof(processRepository));
            _accountRepository = accountRepository ?? throw new ArgumentNullException(nameof(accountRepository));
            _workflowRepository = workflowRepository ?? throw new ArgumentNullException(nameof(workflowRepository));
            _processCreator = processCreator ?? throw new ArgumentNullException(nameof(processCreator));
            _docProcessCreator = docProcessCreator ?? throw new ArgumentNullException(nameof(docProcessCreator));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _apiCallerContext = apiCallerContext ?? throw new ArgumentNullException(nameof(apiCallerContext));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _sharedFileStorePathGuard = sharedFileStorePathGuard ?? throw new ArgumentNullException(nameof(sharedFileStorePathGuard));
        }

        /// <summary>
        /// Handles the creation of a reprocess request, including validation, document preparation and persistence.
        /// </summary>
        /// <param name="request">The command containing the details of the reprocess request.</param>
        /// <param name="cancellationToken">Token to monitor for request cancellation.</param>
        /// <returns>Response containing the created ProcessId and ManualValidationUrl.</returns>
        /// <exception cref="RequiredPropertyIsNullException">
        ///     Thrown when any required property in the request (Process, WorkflowId, AccountId, ProjectId) is null.
        /// </exception>
        /// <exception cref="CustomValidationException">
        ///     Thrown when AccountId, WorkflowId or when the relationship between Account and Workflow is invalid.
        /// </exception>
        /// <exception cref="Exception">
        ///     Thrown when required configuration (PortalBaseUrl) is missing or invalid.
        /// </exception>
        public async Task<CreateProcessReprocessResponseDto> Handle(CreateProcessReprocessCommand request, CancellationToken cancellationToken)
        {
            if (request.Process == null)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process));
            }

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

            Accounts account = await _accountRepository.GetByIdWithProjectAsync(request.Process.AccountId.Value);
            if (account == null)
            {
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

            if (workflow.Project.Id != account.Project.Id)
            {
                throw new CustomValidationException(new ValidationError(
                    nameof(request.Process.WorkflowId),
                    ExceptionMessages.AccountAndFlowMustHaveSameProject));
            }

            // Normalization must run before CombineTrustedPath and before the request is
            // serialized into ExtraProperties, so both see the validated paths.
            NormalizeReprocessPaths(request.Process, account.Project.WorkingFolder);

            var virtualBatchPath = this._sharedFileStorePathGuard.CombineTrustedPath(
                "ExternalProcessObjectPath",
                request.Process.MetaDataPath,
                "z",
                "batch.json");

            CECommon.Structures.Process process = await this._processCreator.CreateAsync(request.Process);
            // These values mark the new process as a reordering job in progress, whatever the
            // creator set before.
            process.ActivityState = CECommon.ActivityStates.New;
            process.ActivityType = CECommon.ActivityTypes.ProcessReordering;
            process.ProcessState = CECommon.ProcessStates.ReorderingInProgress;

            // The version recorded is the file version of this running assembly, and it can be
            // null.
            System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            process.Version = info.FileVersion;

            process.ExternalProcessObjectPath = virtualBatchPath;

            process.ExtraProperties = JsonSerializer.Serialize(request.Process);

            // The temp folder argument is a fixed literal string, not a real path.
            await this._processRepository.CreateAsync(process, "docProcess.AccountTempFolder", this._apiCallerContext.GetUserDisplayName());

            // The URL is checked after the process row is created but before the commit, so a
            // missing setting throws and the process is never committed.
            string? portalBaseUrl = _configuration.GetValue<string>("Dossiermanager:PortalUrl");

            if (portalBaseUrl == null)
            {
                throw new Exception("PortalBaseUrl not set in appsettings.json");
            }

            await this._processRepository.CommitAsync(process.Id);

#pragma warning disable CA1863 // Consider caching the CompositeFormat
            return new CreateProcessReprocessResponseDto
            {
                ManualValidationUrl = new(
                    portalBaseUrl + (portalBaseUrl.EndsWith("/") ? "" : "/") + $"zoneselection/{process.Id}"),
                ProcessId = process.Id,
            };
#pragma warning restore CA1863 // Consider caching the CompositeFormat
        }

        /// <summary>
        /// Both paths are required and are replaced in place by the value the guard validated
        /// against the working folder.
        /// </summary>
        private void NormalizeReprocessPaths(CreateProcessReprocessRequestDto process, string workingFolder)
        {
            process.MetaDataPath = this._sharedFileStorePathGuard.ValidateRequiredPath(
                nameof(process.MetaDataPath),
                process.MetaDataPath,
                workingFolder);
            process.PdfFilePath = this._sharedFileStorePathGuard.ValidateRequiredPath(
                nameof(process.PdfFilePath),
                process.PdfFilePath,
                workingFolder);
        }
    }
}
