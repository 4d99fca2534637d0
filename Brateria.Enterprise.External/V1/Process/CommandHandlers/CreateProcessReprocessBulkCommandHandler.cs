/*
 * Creates one reprocessing (ProcessReordering) process per document of a bulk request, all inside
 * one database transaction. The shared fields are checked once, and the account and workflow are
 * loaded and must share a project. Each document is then merged with the shared fields into a
 * single-document request, its paths are validated against the project's working folder, and a
 * Process is built and stored. The per-process commits run only after every document has been
 * stored, followed by the transaction commit; any exception rolls the transaction back and is
 * rethrown. The response links to the first created process and maps each dossier document id to
 * its process id.
 */
using System.Diagnostics;
using System.Text.Json;
using CECommon;
using CECommon.Structures;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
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
using WellaTra;

namespace Brateria.Enterprise.External.V1.Process.CommandHandlers
{
    public class CreateProcessReprocessBulkCommandHandler : IRequestHandler<CreateProcessReprocessBulkCommand, CreateProcessReprocessBulkResponseDto>
    {
        private readonly IProcessRepository _processRepository;
        private readonly IAccountRepository _accountRepository;
        private readonly IWorkflowRepository _workflowRepository;
        /// <summary>
        /// Builds a Process from a single-document request; this handler calls it once for each
        /// document.
        /// </summary>
        private readonly ICreator<CreateProcessReprocessRequestDto, CECommon.Structures.Process> _processCreator;
        private readonly IApiCallerContext _apiCallerContext;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Its Database is where the transaction around all creations is started.
        /// </summary>
        private readonly WellaTra.SqlDbContext _sqlDbContext;
        /// <summary>
        /// Validates request paths against the working folder and builds the batch-file path.
        /// </summary>
        private readonly IDossierManagerSharedFileStorePathGuard _sharedFileStorePathGuard;

        /// <summary>
        /// All eight dependencies are required; a null one throws ArgumentNullException naming it.
        /// </summary>
        public CreateProcessReprocessBulkCommandHandler(
            IProcessRepository processRepository,
            IAccountRepository accountRepository,
            IWorkflowRepository workflowRepository,
            ICreator<CreateProcessReprocessRequestDto, CECommon.Structures.Process> processCreator,
            IApiCallerContext apiCallerContext,
            IConfiguration configuration,
            WellaTra.SqlDbContext sqlDbContext,
            IDossierManagerSharedFileStorePathGuard sharedFileStorePathGuard)
        {
            _processRepository = processRepository ?? throw new ArgumentNullException(nameof(processRepository));
            _accountRepository = accountRepository ?? throw new ArgumentNullException(nameof(accountRepository));
            _workflowRepository = workflowRepository ?? throw new ArgumentNullException(nameof(workflowRepository));
            _processCreator = processCreator ?? throw new ArgumentNullException(nameof(processCreator));
            _apiCallerContext = apiCallerContext ?? throw new ArgumentNullException(nameof(apiCallerContext));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _sqlDbContext = sqlDbContext ?? throw new ArgumentNullException(nameof(sqlDbContext));
            _sharedFileStorePathGuard = sharedFileStorePathGuard ?? throw new ArgumentNullException(nameof(sharedFileStorePathGuard));
        }

        public async Task<CreateProcessReprocessBulkResponseDto> Handle(CreateProcessReprocessBulkCommand request, CancellationToken cancellationToken)
        {
            if (request.Process == null)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process));
            }

            // These checks run in a fixed order, so when several fields are missing only the first
            // one is reported: ProjectId before WorkflowId before AccountId.
            if (!request.Process.ProjectId.HasValue)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process.ProjectId));
            }

            if (!request.Process.WorkflowId.HasValue)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process.WorkflowId));
            }

            if (!request.Process.AccountId.HasValue)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process.AccountId));
            }

            // An empty Documents list is refused here too, before any transaction starts.
            if (request.Process.Documents == null || request.Process.Documents.Count == 0)
            {
                throw new RequiredPropertyIsNullException(nameof(request.Process.Documents));
            }

            // The ?? throw turns a null from the repository into a validation error keyed to
            // AccountId.
            Accounts account = await _accountRepository.GetByIdWithProjectAsync(request.Process.AccountId.Value) ?? throw new CustomValidationException(new ValidationError(
                    nameof(request.Process.AccountId),
                    ExceptionMessages.AccountWithIdDoesNotExist.FormatWith(request.Process.AccountId.Value)));
            Workflows workflow = await _workflowRepository.GetByIdWithProjectAsync(request.Process.WorkflowId.Value) ?? throw new CustomValidationException(new ValidationError(
                    nameof(request.Process.WorkflowId),
                    ExceptionMessages.WorkflowWithIdDoesNotExist.FormatWith(request.Process.WorkflowId.Value)));

            // The ids compared come from the loaded entities; request.Process.ProjectId is only
            // checked for presence here, not compared.
            if (workflow.Project.Id != account.Project.Id)
            {
                throw new CustomValidationException(new ValidationError(
                    nameof(request.Process.WorkflowId),
                    ExceptionMessages.AccountAndFlowMustHaveSameProject));
            }

            string userDisplayName = _apiCallerContext.GetUserDisplayName();
            // Read before the transaction begins, so a missing Dossiermanager:PortalUrl setting
            // fails the request before anything is stored.
            string portalBaseUrl = _configuration.GetValue<string>("Dossiermanager:PortalUrl")
                ?? throw new Exception("PortalBaseUrl not set in appsettings.json");
            // The executing assembly's file version is read once and stamped on every process;
            // FileVersion may be null, and a null is stored as it is.
            string? version = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            // Both collections are sized to the document count, since each document adds exactly
            // one entry to each.
            var processIdsByDossierDocumentId = new Dictionary<Guid, int?>(request.Process.Documents.Count);
            var createdProcessIds = new List<int>(request.Process.Documents.Count);

            // await using disposes the transaction when the method exits, whether it was committed
            // or rolled back.
            await using IDbContextTransaction transaction = await _sqlDbContext.Database.BeginTransactionAsync(cancellationToken);
            try
            {
                foreach (CreateProcessReprocessBulkDocumentDto document in request.Process.Documents)
                {
                    // Shared values (project, account, workflow, dossier, tenant, priority, group
                    // and the rest) come from the bulk request; per-document values come from the
                    // document.
                    CreateProcessReprocessRequestDto documentRequest = CreateDocumentRequest(request.Process, document);
                    // Overwrites MetaDataPath and PdfFilePath on the new request with the
                    // validated values, so everything after this line, including the serialized
                    // ExtraProperties, uses them.
                    NormalizeDocumentRequestPaths(documentRequest, account.Project.WorkingFolder);
                    // Built from the already validated MetaDataPath and the fixed segments shown,
                    // ending in batch.json.
                    var virtualBatchPath = _sharedFileStorePathGuard.CombineTrustedPath(
                        "ExternalProcessObjectPath",
                        documentRequest.MetaDataPath,
                        "z",
                        "batch.json");

                    CECommon.Structures.Process process = await _processCreator.CreateAsync(documentRequest);
                    // These three assignments override whatever the creator set, marking each
                    // process as a new reordering activity in progress.
                    process.ActivityState = ActivityStates.New;
                    process.ActivityType = ActivityTypes.ProcessReordering;
                    process.ProcessState = ProcessStates.ReorderingInProgress;
                    process.Version = version;
                    process.ExternalProcessObjectPath = virtualBatchPath;
                    // The full single-document request, with its normalized paths, is kept as JSON
                    // on the process.
                    process.ExtraProperties = JsonSerializer.Serialize(documentRequest);
                    process.DossierDocumentIsExcluded = documentRequest.IsExcluded;
                    process.DossierDocumentIsParent = documentRequest.IsParent;

                    await _processRepository.CreateAsync(
                        process,
                        "docProcess.AccountTempFolder",
                        userDisplayName);

                    // Dictionary.Add throws ArgumentException when two documents share a
                    // DossierDocumentId, and .Value throws when that id is null. Either exception
                    // lands in the catch and rolls back the whole batch.
                    processIdsByDossierDocumentId.Add(documentRequest.DossierDocumentId.Value, process.Id);
                    createdProcessIds.Add(process.Id);
                }

                // Commits run only after every document was created, so a failure in the first
                // loop means CommitAsync is called for none of them.
                foreach (int processId in createdProcessIds)
                {
                    await _processRepository.CommitAsync(processId);
                }
#pragma warning disable CA1849 // A call to 'Database.CommitTransactionAsync()' or 'Database.CommitTransaction()' is missing in order to commit the transaction associated with 'Database.BeginTransaction'. Call 'Database.CommitTransactionAsync()' or 'Database.CommitTransaction()' before the transaction is disposed.
                // The database transaction is committed only after all per-process commits have
                // succeeded.
                await transaction.CommitAsync(cancellationToken);
#pragma warning restore CA1849 // A call to 'Database.CommitTransactionAsync()' or 'Database.CommitTransaction()' is missing in order to commit the transaction associated with 'Database.BeginTransaction'. Call 'Database.CommitTransactionAsync()' or 'Database.CommitTransaction()' before the transaction is disposed.
            }
            catch
            {
                // Any exception from either loop or from the commit rolls back the transaction,
                // and throw then rethrows the original exception with its stack trace.
                await transaction.RollbackAsync(cancellationToken);
                throw;
            }

            // createdProcessIds[0] always exists here, because an empty Documents list was refused
            // and each document added one id. A base of B or B/ both give B/zoneselection/{first
            // id}, for example B/zoneselection/12.
            return new CreateProcessReprocessBulkResponseDto
            {
                ManualValidationUrl = new Uri(
                     portalBaseUrl + (portalBaseUrl.EndsWith("/") ? "" : "/") + $"zoneselection/{createdProcessIds[0]}"),
                DocumentProcessIds = processIdsByDossierDocumentId,
            };
        }

        /// <summary>
        /// Validates both paths as required against the project's working folder and writes the
        /// results back into the request in place.
        /// </summary>
        private void NormalizeDocumentRequestPaths(CreateProcessReprocessRequestDto documentRequest, string workingFolder)
        {
            documentRequest.MetaDataPath = _sharedFileStorePathGuard.ValidateRequiredPath(
                nameof(documentRequest.MetaDataPath),
                documentRequest.MetaDataPath,
                workingFolder);
            documentRequest.PdfFilePath = _sharedFileStorePathGuard.ValidateRequiredPath(
                nameof(documentRequest.PdfFilePath),
                documentRequest.PdfFilePath,
                workingFolder);
        }

        /// <summary>
        /// Merges one document with the bulk request's shared fields into the single-document DTO
        /// that the process creator accepts; no validation happens here.
        /// </summary>
        private static CreateProcessReprocessRequestDto CreateDocumentRequest(
            CreateProcessReprocessBulkRequestDto request,
            CreateProcessReprocessBulkDocumentDto document)
        {
            return new CreateProcessReprocessRequestDto
            {
                ProjectId = request.ProjectId,
                AccountId = request.AccountId,
                WorkflowId = request.WorkflowId,
                MetaDataPath = document.MetaDataPath,
                UserFileName = document.UserFileName,
                PdfFilePath = document.PdfFilePath,
                DossierId = request.DossierId,
                DossierName = request.DossierName,
                DossierDocumentId = document.DossierDocumentId,
                DossierDocumentIdInt = document.DossierDocumentIdInt,
                DossierDocumentParentId = document.DossierDocumentParentId,
                VirtualTenantId = request.VirtualTenantId,
                TagDescription = document.TagDescription,
                AccessLabel = request.AccessLabel,
                DocumentTags = document.DocumentTags,
                TransactionId = request.TransactionId,
                OldState = document.OldState,
                IsExcluded = document.IsExcluded,
                IsParent = document.IsParent,
                Priority = request.Priority,
                GroupId = request.GroupId,
                SkipValidationWhenValid = request.SkipValidationWhenValid,
            };
        }
    }
}
