/*
 * Writes uploaded or streamed files into a folder, strips characters not allowed in file names,
 * and saves a document process as JSON.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace Brateria.Enterprise.External.Services;

public class FileService : IFileService
{
    // The characters that no file name may hold, on Windows as here.
    private static readonly char[] InvalidFileNameChars = [.. Path.GetInvalidFileNameChars(), .. "<>:\"/\\|?*"];

    public async Task<string> SaveFileAsync(IFormFile formFile, string path, string fileName)
    {
        await using var stream = formFile.OpenReadStream();
        return await SaveFileAsync(stream, path, fileName);
    }

    public async Task<string> SaveFileAsync(Stream fileStream, string directory, string fileName)
    {
        Directory.CreateDirectory(directory);
        string filePath = Path.Combine(directory, fileName);
        // File.Create replaces any file already at that path.
        await using var output = File.Create(filePath);
        await fileStream.CopyToAsync(output);
        return filePath;
    }

    public string RemoveInvalidPathChars(string filename)
    {
        // For example, "a/b:c.pdf" becomes "abc.pdf", since slash and colon are in the list.
        return string.Concat(filename.Where(c => !char.IsControl(c) && !InvalidFileNameChars.Contains(c)));
    }

    /// <summary>
    /// Writes the doc process, as its own type, as JSON.
    /// </summary>
    public void SerializeDocProcess(string path, CECommon.Interfaces.IDocumentProcess docProcess)
    {
        // Passing the runtime type writes all public properties of, say, a BaseDocumentProcess,
        // not just the three IDocumentProcess declares.
        File.WriteAllText(path, JsonSerializer.Serialize(docProcess, docProcess.GetType()));
    }
}
