/*
 * Declares an asynchronous contract for downloading one numbered part of a dossier's export,
 * scoped by tenant, and for export cleanup.
 */
using Brateria.Files.Contracts.V1.File.Dto;

namespace Brateria.Enterprise.External.Services;

public interface IExternalApiService
{
    Task<GetExportDownloadPartResult> DownloadExportPartAsync(
        int partNumber,
        int dossierId,
        string fileName,
        bool isPartialZip,
        Guid virtualTenantId);
    Task CleanupExportAsync(CleanupExportRequestDto cleanupRequest);
}
