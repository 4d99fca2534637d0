/*
 * Builds the BaseDocumentProcess objects that the workflow manager runs, in three ways. The first
 * uses a file already on the shared store plus optional metadata. The second uses a previously
 * processed document whose saved process JSON is re-pointed to a new working folder. The third
 * uses a dossier export downloaded part by part through the external API. Each path first rejects
 * missing required request fields, then stamps version, times, account, workflow and external ids
 * on a new process and calls GenerateWorkingFolder before any of its folders is used. The
 * reprocess path rewrites the stored JSON on disk and then renames it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using CECommon;
using CECommon.Interfaces;
using CECommon.Structures;
using CEActExtraction.Settings;
using CEImport;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Services;
using Brateria.Files.Contracts.V1.File.Dto;
using Microsoft.Extensions.Logging;

namespace Brateria.Enterprise.External.V1.Process.Creators;

public class DocProcessCreator : IDocProcessCreator
{
    private readonly IFileService _fileService;

    private readonly IExternalApiService _externalApiService;
    /// <summary>
    /// The guard's return value replaces the request path, so code after validation works only with
    /// the value it hands back.
    /// </summary>
    private readonly IDossierManagerSharedFileStorePathGuard _sharedFileStorePathGuard;
    private readonly ILogger<DocProcessCreator> _logger;

    /// <summary>
    ///     Constructor
    /// </summary>
    public DocProcessCreator(IFileService fileService, ITimestampProvider timestampProvider, IExternalApiService externalApiService, IDossierManagerSharedFileStorePathGuard sharedFileStorePathGuard, ILogger<DocProcessCreator> logger)
    {
        // Every dependency but the logger is checked for null here, so a missing registration
        // fails when the creator is built.
        _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        _externalApiService = externalApiService ?? throw new ArgumentNullException(nameof(externalApiService));
        _sharedFileStorePathGuard = sharedFileStorePathGuard ?? throw new ArgumentNullException(nameof(sharedFileStorePathGuard));
        _logger = logger;
    }

    /// <summary>
    ///     Create DocProcess for getting use by workflow manager
    /// </summary>
    /// <param name="req">Request contents</param>
    /// <param name="accountGuid"></param>
    /// <param name="workflowGuid"></param>
    /// <param name="workingFolder"></param>
    /// <returns>DocProcess object</returns>
    public async Task<IDocumentProcess> CreateDocProcessAsync(CreateProcessRequestDto req, Guid accountGuid, Guid workflowGuid, string workingFolder)
    {
        // Check required fields
        if (req.FilePath is null) {
            // Only these five fields are required; MetaDataPath, MetadataFields and DocumentTags
            // may be null and are handled further down.
            throw new RequiredPropertyIsNullException(nameof(req.FilePath));
        }
        if (req.OriginalFileName is null) {
            throw new RequiredPropertyIsNullException(nameof(req.OriginalFileName));
        }
        if (req.UserFileName is null) {
            throw new RequiredPropertyIsNullException(nameof(req.UserFileName));
        }
        if (req.TagDescription is null) {
            throw new RequiredPropertyIsNullException(nameof(req.TagDescription));
        }
        if (req.DossierId is null) {
            throw new RequiredPropertyIsNullException(nameof(req.DossierId));
        }

        // Validation runs after the null checks. It is given the working folder as its only root,
        // or no roots when workingFolder is blank. MetaDataPath uses the optional variant because
        // it may be absent.
        var trustedRoots = GetWorkingFolderTrustedRoots(workingFolder);
        req.FilePath = _sharedFileStorePathGuard.ValidateRequiredPath(nameof(req.FilePath), req.FilePath, trustedRoots);
        req.MetaDataPath = _sharedFileStorePathGuard.ValidateOptionalPath(nameof(req.MetaDataPath), req.MetaDataPath, trustedRoots);

        // The file exists, so now we can create a DocProcess for getting use by workflow manager
        var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        // One timestamp is reused for download, process, creation and receive times, so they are
        // identical.
        var now = DateTime.Now;

        BaseDocumentProcess docProcess = new()
        {
            IndexInMessageCollection = 0,
            ImportBatchFields = new List<ImportField>(),
            Version = version.FileVersion,
            StartDownloadTime = now,
            StartProcessTime = now,
            ProcessTagDescription = _fileService.RemoveInvalidPathChars(req.TagDescription),
            AccountSettingsId = accountGuid,
            WorkflowId = workflowGuid,
            ProcessIdExternal = req.DossierId.ToString(),
            TenantIdExternal = req.VirtualTenantId.ToString(),
            SubSetIdExternal = req.SubSetId,
            TransactionIdExternal = req.TransactionId
        };
        // The process gets its folders from a new GUID on every call, so two requests for the same
        // dossier are not given the same identifier.
        docProcess.GenerateWorkingFolder(workingFolder, Guid.NewGuid().ToString(), "0");
        docProcess.Info = new ImportInfo(ImportObjectTypes.ActPackage)
            {   
                FolderNameFull = docProcess.ProcessTagDescription,
                FolderName = docProcess.ProcessTagDescription,
                DateCreated = now,
                DateReceived = now,
                ImportFields = docProcess.ImportBatchFields
            };

        WorkflowDocument? wf;

        // The metadata source is picked by shape. A .json file (the extension check ignores case,
        // so "meta.JSON" matches) is read directly. A .zip is searched for document.json. An
        // existing directory is expected to contain document.json. Any other value leaves wf null
        // and the metadata is ignored.
        if (!string.IsNullOrWhiteSpace(req.MetaDataPath)) {
            if (Path.GetExtension(req.MetaDataPath).Equals(".json", StringComparison.OrdinalIgnoreCase)) {
                wf = Crypto.DeserializeWorkflowDocument(req.MetaDataPath);
            }
            else if (Path.GetExtension(req.MetaDataPath).Equals(".zip", StringComparison.OrdinalIgnoreCase)) {
                // hier een keer een zip met een document.json
                wf = LoadWorkflowDocumentFromZip(req.MetaDataPath);
            }
            else if (Directory.Exists(req.MetaDataPath)) {
                wf = Crypto.DeserializeWorkflowDocument(Path.Combine(req.MetaDataPath, "document.json"));
            }
            else {
                wf = null;
            }
        }
        else {
            wf = null;
        }

        var attachments = new List<Medium> { new(req.FilePath) };
        // The display name joins OriginalFileName with the extension of the stored file, e.g.
        // "invoice" and "...\x.pdf" give "invoice.pdf".
        var wfd = new WorkflowDocument(req.OriginalFileName + Path.GetExtension(req.FilePath), attachments[0]);

        wfd.UserFileName = req.UserFileName;
        // When metadata was found, its document id, properties, message headers, extraction
        // results, origin and parent id are carried onto the new document. The media always come
        // from the request file.
        if (wf != null) {
            wfd.DocumentId = wf.DocumentId;
            wfd.PropAuthor = wf.PropAuthor;
            wfd.PropTitle = wf.PropTitle;
            wfd.PropDateCreated = wf.PropDateCreated;
            wfd.PropDateLastSaved = wf.PropDateLastSaved;
            wfd.PropLastSavedBy = wf.PropLastSavedBy;
            wfd.MessageCC = wf.MessageCC;
            wfd.MessageFrom = wf.MessageFrom;
            wfd.MessageTo = wf.MessageTo;
            wfd.MessageID = wf.MessageID;
            wfd.MessageDateReceived = wf.MessageDateReceived;
            wfd.MessageThreadIndex = wf.MessageThreadIndex;
            wfd.MessageInReplyTo = wf.MessageInReplyTo;
            wfd.ExtractionResults = wf.ExtractionResults;
            wfd.OriginType = wf.OriginType;
            wfd.Subject = wf.Subject;
            wfd.ParentDocumentId = wf.ParentDocumentId;
        }

        wfd.Media = attachments;
        wfd.DocumentIdExternal = req.DossierDocumentId;
        wfd.DocumentIdExternalInt = req.DossierDocumentIdInt;
        // Tags are pipe-separated with empty entries dropped, e.g. "a||b" gives ["a", "b"]; a null
        // value gives an empty list.
        wfd.DocumentTags = req.DocumentTags?.Split("|", StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();
        // This runs after the metadata's extraction results are copied, so request fields only
        // fill in names that are not already present.
        AddExtractionResultsFromMetadataFields(wfd, req.MetadataFields);
        // A clone from ObjectCopier.Clone goes to OriginalImportedFiles while wfd itself becomes
        // the child of Info.
        docProcess.OriginalImportedFiles.Add(ObjectCopier.Clone(wfd));
        docProcess.Info.Children.Add(wfd);

        return docProcess;
    }

    /// <summary>
    /// Voeg extraction results toe die uit de MetaDataFields komen
    /// </summary>
    private void AddExtractionResultsFromMetadataFields(WorkflowDocument wfd, string? metadataFields)
    {
        // Null, empty or whitespace input adds nothing.
        if (string.IsNullOrWhiteSpace(metadataFields)) {
            return;
        }

        try {
            // MetadataFields must be a flat JSON object of string values, e.g. {"amount":"5"}.
            var dict = JsonSerializer.Deserialize<Dictionary<string, string>>(metadataFields);
            foreach (var kvp in dict) {
                // Names are compared ignoring case, so {"amount":"5"} is skipped when a result
                // named "Amount" already exists; an existing result is never overwritten.
                if (!wfd.ExtractionResults.Results.Any(p => p.ExtractionField.Name.Equals(kvp.Key, StringComparison.OrdinalIgnoreCase))) {
                    _logger.LogInformation("Adding extraction result for metadata field {MetadataField} with value {MetadataValue}", kvp.Key, kvp.Value);
                    var extractionResult = new ExtractionResult {
                        ExtractionField = new ExtractionField {
                            Name = kvp.Key,
                        },
                        Value = kvp.Value
                    };
                    wfd.ExtractionResults.Results.Add(extractionResult);
                }
            }
        } catch (Exception ex) {
            // Any failure, including malformed JSON or a JSON null, is only logged. Results added
            // before the failure stay, and the process is still created.
            _logger.LogError(ex, "Error while generating extraction results from metadata fields");
        }
    }

    private WorkflowDocument LoadWorkflowDocumentFromZip(string path)
    {
        using var zipStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        using var archive = new ZipArchive(zipStream, ZipArchiveMode.Read);
        
        // The match is on the entry's file name alone, so document.json in any folder inside the
        // archive counts; the first such entry is used.
        var entry = archive.Entries.FirstOrDefault(e => e.Name.Equals("document.json", StringComparison.OrdinalIgnoreCase));
        if (entry != null) {
            // The helper reads a file, so the entry is extracted to a temporary one first.
            var tempFile = Path.GetTempFileName();
            try {
                // Path.GetTempFileName already creates an empty file, so extraction must overwrite
                // it or it would throw.
                entry.ExtractToFile(tempFile, true);
                return Crypto.DeserializeWorkflowDocument(tempFile);
            }
            finally {
                // The temp file is removed even when deserialisation throws.
                File.Delete(tempFile);
            }
        }

        // An archive without document.json fails the whole request instead of continuing without
        // metadata.
        throw new Exception("A metadatapath was specifiek but no document.json was found");
    }

    /// <summary>
    ///     Create DocProcess Reprocess for a document, still in our database
    /// </summary>
    /// <param name="req">Request contents</param>
    /// <param name="accountGuid"></param>
    /// <param name="workflowGuid"></param>
    /// <param name="workingFolder"></param>
    /// <returns>DocProcess object</returns>
    public async Task<IDocumentProcess> CreateDocProcessReprocessAsync(CreateProcessReprocessRequestDto req, Guid accountGuid, Guid workflowGuid, string workingFolder)
    {
        // Check required fields
        if (req.MetaDataPath is null) {
            // All five fields must be present; DossierName, UserFileName and DocumentTags are
            // optional.
            throw new RequiredPropertyIsNullException(nameof(req.MetaDataPath));
        }
        if (req.PdfFilePath is null) {
            throw new RequiredPropertyIsNullException(nameof(req.PdfFilePath));
        }
        if (req.TagDescription is null) {
            throw new RequiredPropertyIsNullException(nameof(req.TagDescription));
        }
        if (req.DossierId is null) {
            throw new RequiredPropertyIsNullException(nameof(req.DossierId));
        }
        if (req.OldState is null) {
            throw new RequiredPropertyIsNullException(nameof(req.OldState));
        }

        var trustedRoots = GetWorkingFolderTrustedRoots(workingFolder);
        // Both paths are required here, so the guard rejects a missing value as well as one
        // outside the roots.
        req.MetaDataPath = _sharedFileStorePathGuard.ValidateRequiredPath(nameof(req.MetaDataPath), req.MetaDataPath, trustedRoots);
        req.PdfFilePath = _sharedFileStorePathGuard.ValidateRequiredPath(nameof(req.PdfFilePath), req.PdfFilePath, trustedRoots);

        // The file exists, so now we can create a DocProcess for getting use by workflow manager
        var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        var now = DateTime.Now;

        // This object is not returned; it only provides the new SessionWorkingFolder and
        // AccountTempFolder from GenerateWorkingFolder, which replace the old ones in the stored
        // JSON.
        BaseDocumentProcess docProcess = new()
        {
            IndexInMessageCollection = 0,
            ImportBatchFields = new List<ImportField>(),
            Version = version.FileVersion,
            StartDownloadTime = now,
            StartProcessTime = now,
            ProcessTagDescription = _fileService.RemoveInvalidPathChars(req.TagDescription),
            AccountSettingsId = accountGuid,
            WorkflowId = workflowGuid,
            ProcessIdExternal = req.DossierId.ToString(),
            ProcessNameExternal = req.DossierName,
            TenantIdExternal = req.VirtualTenantId.ToString(),
            IsSkipAllBeforeValidation = true,
            TransactionIdExternal = req.TransactionId,
            OldDocumentStateExternal = req.OldState.Value
        };

        docProcess.GenerateWorkingFolder(workingFolder, Guid.NewGuid().ToString(), "0");
        docProcess.Info = new ImportInfo(ImportObjectTypes.ActPackage) {
            FolderNameFull = docProcess.ProcessTagDescription,
            FolderName = docProcess.ProcessTagDescription,
            DateCreated = now,
            DateReceived = now,
            ImportFields = docProcess.ImportBatchFields
        };

        // The saved process JSON lives in the "z" subfolder of MetaDataPath, and the first .json
        // file found there is used; an empty folder makes the indexing throw.
        var absDir = Path.Combine(req.MetaDataPath, "z");
        var jsonFile = Directory.GetFiles(absDir, "*.json")[0];
        var oldDocProcess = Crypto.DeserializeDocProcess<BaseDocumentProcess>(jsonFile);


        // Backslashes are doubled because JSON escapes them, e.g. C:\w\s is stored as C:\\w\\s.
        // This is a plain text replace, so every occurrence of the old folders anywhere in the
        // file is changed, not just specific properties.
        var docJson = File.ReadAllText(jsonFile)
                          .Replace(oldDocProcess.SessionWorkingFolder.Replace("\\", "\\\\"), docProcess.SessionWorkingFolder.Replace("\\", "\\\\"))
                          .Replace(oldDocProcess.AccountTempFolder.Replace("\\", "\\\\"), docProcess.AccountTempFolder.Replace("\\", "\\\\"));
        File.WriteAllText(jsonFile, docJson);

        // Soms moet er iets worden gefixed in de json.
        var fixedDocProcess = Crypto.DeserializeDocProcess<BaseDocumentProcess>(jsonFile);
        // Request values override whatever the stored JSON held for these properties.
        fixedDocProcess.Version = version.FileVersion;
        fixedDocProcess.StartDownloadTime = now;
        fixedDocProcess.StartProcessTime = now;
        fixedDocProcess.ProcessTagDescription = _fileService.RemoveInvalidPathChars(req.TagDescription);
        fixedDocProcess.AccountSettingsId = accountGuid;
        fixedDocProcess.WorkflowId = workflowGuid;
        fixedDocProcess.ProcessIdExternal = req.DossierId.ToString();
        fixedDocProcess.ProcessNameExternal = req.DossierName;
        fixedDocProcess.TenantIdExternal = req.VirtualTenantId.ToString();
        fixedDocProcess.IsSkipAllBeforeValidation = true;
        fixedDocProcess.OldDocumentStateExternal = req.OldState.Value;

        // Only the first medium of the first attachment is re-pointed, and it now refers to the
        // new PDF.
        var medium = fixedDocProcess.Attachments[0].Media[0];
        medium.FileName = req.PdfFilePath;
        medium.FileNameUnmodified = req.PdfFilePath;
        // Only the file name of the old OCR export is kept and placed in the "z" folder, e.g.
        // "D:\old\ocr.xml" becomes "<MetaDataPath>\z\ocr.xml".
        medium.OcrResultsExportFile = Path.Combine(absDir, Path.GetFileName(medium.OcrResultsExportFile));

        // Validation page images are expected directly in MetaDataPath, not in "z".
        foreach (var page in medium.ValidationPages) {
            page.FileName = Path.Combine(req.MetaDataPath, Path.GetFileName(page.FileName));
        }

        // UserFileName and tags are always replaced, so a request without them clears any stored
        // values.
        fixedDocProcess.Attachments[0].UserFileName = req.UserFileName;

        fixedDocProcess.Attachments[0].DocumentTags = req.DocumentTags?.Split("|", StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();

        // Create bck first
        if (File.Exists(jsonFile + ".bck")) {
            // File.Move fails when the target exists, so an earlier backup is removed first.
            File.Delete(jsonFile + ".bck");
        }

        // After the move the JSON exists only as the .bck file, and the returned object carries
        // its contents.
        File.Move(jsonFile, jsonFile + ".bck");

        return fixedDocProcess;
    }

    /// <summary>
    ///     Create DocProcess for getting use by workflow manager
    /// </summary>
    /// <param name="req">Request contents</param>
    /// <param name="accountGuid"></param>
    /// <param name="workflowGuid"></param>
    /// <param name="workingFolder"></param>
    /// <returns>DocProcess object</returns>
    public async Task<IDocumentProcess> CreateDocProcessExportAsync(CreateProcessExportRequestDto req, Guid accountGuid, Guid workflowGuid, string workingFolder)
    {
        // Check required fields
        if (req.DossierId is null) {
            // DossierId and DossierName are required, and VirtualTenantId is checked after the
            // part count.
            throw new RequiredPropertyIsNullException(nameof(req.DossierId));
        }
        if (req.DossierName is null) {
            throw new RequiredPropertyIsNullException(nameof(req.DossierName));
        }

        var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        var now = DateTime.Now;
        // The tag description is derived from the dossier id, e.g. 42 gives "DossierId: 42". A
        // null CaseId is stored as an empty string.
        BaseDocumentProcess docProcess = new()
        {
            IndexInMessageCollection = 0,
            ImportBatchFields = new List<ImportField>(),
            Version = version.FileVersion,
            StartDownloadTime = now,
            StartProcessTime = now,
            ProcessTagDescription = "DossierId: " + req.DossierId.ToString(),
            AccountSettingsId = accountGuid,
            WorkflowId = workflowGuid,
            ProcessIdExternal = req.DossierId.ToString(),
            ProcessCaseIdExternal = req.CaseId?.ToString() ?? "",
            ProcessNameExternal = req.DossierName,
            TenantIdExternal = req.VirtualTenantId.ToString()
        };
        docProcess.GenerateWorkingFolder(workingFolder, Guid.NewGuid().ToString(), "0");
        docProcess.Info = new ImportInfo(ImportObjectTypes.ActPackage)
        {
            FolderNameFull = docProcess.ProcessTagDescription,
            FolderName = docProcess.ProcessTagDescription,
            DateCreated = now,
            DateReceived = now,
            ImportFields = docProcess.ImportBatchFields
        };

        // This receives the sanitised file name from the first downloaded part.
        string? fileNameCleaned = "";

        // Haal het bestand op. V.B. wordt hij gedownload via een API call naar Dossiermanager
        var partCount = DossierManagerExportLimits.ValidatePartCount(req.PartCount);
        if (req.VirtualTenantId is null) {
            throw new ArgumentException("VirtualTenantId is required.", nameof(req));
        }
        // The null check above lets the default from GetValueOrDefault never be used.
        var virtualTenantId = req.VirtualTenantId.GetValueOrDefault();
        var parts = new List<string>();
        // Parts are numbered from 1 and fetched in order, because they are joined in the order
        // they were added.
        for (var partNumber = 1; partNumber <= partCount; partNumber++) {
            _logger.LogInformation("VirtualTenantId {VirtualTenantId}", req.VirtualTenantId);
            var downloadResult = await _externalApiService.DownloadExportPartAsync(partNumber, req.DossierId.Value, req.FileName, partCount > 1, virtualTenantId);
            
            if (downloadResult.FileContent == null || !downloadResult.FileContent.CanRead) {
                throw new Exception($"File part {partNumber} is invalid or cannot be read.");
            }

            // Use filename from the first part as the base
            if (partNumber == 1) {
                // The first part's file name becomes the document name; the names of later parts
                // are ignored.
                fileNameCleaned = _fileService.RemoveInvalidPathChars(downloadResult.Filename);
            }
            
            // Determine temp file path for this part
            var tempFileName = Path.Combine(docProcess.AttachmentWorkingFolder, "1.zip");
            // With several parts each is saved beside the final file with a three-digit suffix,
            // e.g. part 2 becomes "1.zip.002". A single part is written straight to "1.zip".
            if (partCount > 1) {
                tempFileName += "." + partNumber.ToString("D3");
            }

            // The downloaded stream is disposed after copying, even if the copy fails.
            using (downloadResult.FileContent)
            using (var outputStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.None)) {
                await downloadResult.FileContent.CopyToAsync(outputStream);
            }
            
            parts.Add(tempFileName);
        }

        // Final internal file name
        var internalFileName = Path.Combine(docProcess.AttachmentWorkingFolder, "1.zip");

        // Assemble parts if multiple
        if (parts.Count > 1) {
            // The parts are concatenated byte for byte into "1.zip" in download order, so the
            // result is valid only if the parts are consecutive slices of one file.
            using (var outputStream = new FileStream(internalFileName, FileMode.Create, FileAccess.Write)) {
                foreach (var part in parts) {
                    using (var inputStream = new FileStream(part, FileMode.Open, FileAccess.Read)) {
                        inputStream.CopyTo(outputStream);
                    }
                }
            }
            // Cleanup parts
            foreach (var part in parts) {
                // Part files are deleted only after the join succeeds.
                File.Delete(part);
            }
        }

        var attachments = new List<Medium> { new Medium(internalFileName) };
        var wfd = new WorkflowDocument(fileNameCleaned, attachments[0]) {
            Media = attachments,
        };
        docProcess.OriginalImportedFiles.Add(ObjectCopier.Clone(wfd));
        docProcess.Info.Children.Add(wfd);

        // The export is cleaned up only after every part is saved and the document is added. A
        // failed download throws before this call, so the export is not cleaned up then.
        await _externalApiService.CleanupExportAsync(new CleanupExportRequestDto {
            DossierId = req.DossierId.Value,
            FileName = req.FileName
            , VirtualTenantId = req.VirtualTenantId
        });

        return docProcess;
    }

    /// <summary>
    /// A blank working folder yields no roots instead of a blank one.
    /// </summary>
    private static string[] GetWorkingFolderTrustedRoots(string workingFolder)
    {
        if (string.IsNullOrWhiteSpace(workingFolder)) {
            return Array.Empty<string>();
        }

        return new[] { workingFolder };
    }
}
