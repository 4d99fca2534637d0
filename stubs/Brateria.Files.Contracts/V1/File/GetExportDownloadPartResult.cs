// Stand-in for the Files service's contract package, which can't be had here: only the members this program uses.
namespace Brateria.Files.Contracts.V1.File.Dto;

/// <summary>
/// One downloaded part of an export: its content, content type and file name.
/// </summary>
public class GetExportDownloadPartResult
{
    public Stream FileContent { get; set; } = null!;
    public string ContentType { get; set; } = null!;
    public string Filename { get; set; } = null!;
}
