using Microsoft.AspNetCore.Http;

namespace Brateria.Enterprise.External.Services;

/// <summary>
/// Files manipulation service
/// </summary>
public interface IFileService
{
    /// <summary>
    /// Saves File 
    /// </summary>
    /// <param name="formFile">The form file.</param>
    /// <param name="path">The path where the file should be placed</param>
    /// <param name="fileName">Name of the file.</param>
    Task<string> SaveFileAsync(IFormFile formFile, string path, string fileName);

    /// <summary>
    /// Guardar el fichero.
    /// </summary>
    /// <param name="fileStream">Flujo de bytes del fichero.</param>
    /// <param name="directory">directorio</param>
    /// <param name="fileName">Nombre del fichero.</param>
    Task<string> SaveFileAsync(Stream fileStream, string directory, string fileName);

    /// <summary>
    /// Quita caracteres no validos del nombre de los ficheros
    /// </summary>
    /// <param name="filename"></param>
    string RemoveInvalidPathChars(string filename);

    /// <summary>
    /// Imprime un DocumentProcess en un directorio especificado
    /// </summary>
    /// <param name="path"></param>
    /// <param name="docProcess"></param>
    void SerializeDocProcess(string path, CECommon.Interfaces.IDocumentProcess docProcess);
}
