// Stand-in for the separate Files service, which can't be had here: it serves and cleans up the
// dossier exports that lie in its own folder (setting ExportFolder), laid out as
// <ExportFolder>/<virtualTenantId>/<dossierId>/<fileName>, with parts as <fileName>.001, .002, ...
using Brateria.Files.Contracts.V1.File.Command;
using Brateria.Files.Contracts.V1.File.Query;

namespace Brateria.Files.Stub;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        string exportFolder = Path.GetFullPath(app.Configuration["ExportFolder"]!);

        string DossierFolder(Guid? virtualTenantId, int dossierId) =>
            Path.Combine(exportFolder, virtualTenantId.ToString()!, dossierId.ToString());

        // The export's file, or the part that partId names; 404 when it is not there.
        app.MapGet("api/files/v1/file/export/download/external", ([AsParameters] ExternalSystemGetExportDownloadQuery query) =>
        {
            string path = Path.Combine(DossierFolder(query.VirtualTenantId, query.DossierId), query.FileName);
            if (query.PartId != null)
            {
                path += "." + query.PartId;
            }

            return File.Exists(path)
                ? Results.File(path, "application/octet-stream", query.FileName)
                : Results.NotFound();
        });

        // Deletes the export's file and its parts.
        app.MapPost("api/files/v1/file/export/download/cleanup/external", (CleanupExportCommand command) =>
        {
            var export = command.CleanupCommand;
            string folder = DossierFolder(export.VirtualTenantId, export.DossierId);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, export.FileName + "*"))
                {
                    string suffix = Path.GetFileName(file)[export.FileName.Length..];
                    if (suffix == "" || (suffix.Length == 4 && suffix[0] == '.' && suffix[1..].All(char.IsAsciiDigit)))
                    {
                        File.Delete(file);
                    }
                }
            }

            return Results.Ok();
        });

        app.Run();
    }
}
