/*
 * Calls an external files API through the injected HttpClient. One method downloads an export
 * file, or one zip part of it, for a dossier and tenant as a stream with its content type and
 * name. The other posts a cleanup command for an export. Both throw on a non-success status, and
 * their paths are relative, so the client needs a base address.
 */
using Microsoft.AspNetCore.WebUtilities;
using Brateria.Files.Contracts.V1.File.Command;
using Brateria.Files.Contracts.V1.File.Dto;
using Brateria.Files.Contracts.V1.File.Query;
using System.Net.Http.Json;

namespace Brateria.Enterprise.External.Services;

public class ExternalApiService : IExternalApiService
{
    private readonly HttpClient _httpClient;

    public ExternalApiService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// The part id is set only when isPartialZip is true and is zero-padded to three digits, so
    /// part 7 becomes "007"; otherwise it is null.
    /// </summary>
    public async Task<GetExportDownloadPartResult> DownloadExportPartAsync(int partNumber, int dossierId, string fileName, bool isPartialZip, Guid virtualTenantId)
    {

        // Build the endpoint URL with query parameters
        var request = new ExternalSystemGetExportDownloadQuery()
        {
            DossierId = dossierId,
            FileName = fileName,
            PartId = isPartialZip ? partNumber.ToString("D3") : null,
            VirtualTenantId = virtualTenantId
        };

        var queryParams = new Dictionary<string, string>()
        {
            { "dossierId", request.DossierId.ToString() },
            { "fileName", request.FileName },
            { "partId", request.PartId! },
            { "virtualTenantId", request.VirtualTenantId.Value.ToString() }
        };

        string endpointUrl = QueryHelpers.AddQueryString(
            "api/files/v1/file/export/download/external",
            queryParams);

        // Call the API endpoint
        var response = await _httpClient.GetAsync(endpointUrl);

        response.EnsureSuccessStatusCode();

        // Get the file content
        var fileContent = await response.Content.ReadAsStreamAsync();
        var contentType = response.Content.Headers.ContentType?.ToString() ?? "application/octet-stream";
        string filename = fileName;
        if (response.Content.Headers.ContentDisposition != null)
        {
            // A file name from the response's Content-Disposition header replaces the caller's,
            // with its surrounding quotes removed; if the header has no file name, the caller's is
            // kept.
            filename = response.Content.Headers.ContentDisposition.FileName?.Trim('"') ?? fileName;
        }

        // The content stream is returned unread, so the caller reads it.
        return new GetExportDownloadPartResult
        {
            FileContent = fileContent,
            ContentType = contentType,
            Filename = filename
        };
    }

    public async Task CleanupExportAsync(CleanupExportRequestDto cleanupRequest)
    {
        var request = new CleanupExportCommand()
        {
            CleanupCommand = cleanupRequest
        };

        // The DTO is wrapped in a command and sent as the JSON body.
        var response = await _httpClient.PostAsJsonAsync("api/files/v1/file/export/download/cleanup/external", request);

        response.EnsureSuccessStatusCode();
    }
}
