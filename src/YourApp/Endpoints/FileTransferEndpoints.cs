/*
 * Maps two HTTP endpoints that move files in and out of one folder on disk, read from the
 * FileFolder configuration value once, when the routes are mapped. GET /download reads a file
 * named in the query and sends its bytes back as an attachment. POST /upload stores a form file in
 * a folder named in the query. Both pass the requested path through InFolder, which resolves it
 * against the base folder and yields null when the result falls outside it.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;

namespace YourApp.Endpoints
{
    public static class FileTransferEndpoints
    {
        public static void MapFileTransferEndpoints(this IEndpointRouteBuilder app)
        {
            // Files are read and written only inside the FileFolder setting; a file or folder named
            // in a request is taken relative to it.
            var baseFolder = Path.GetFullPath(app.ServiceProvider.GetRequiredService<IConfiguration>()["FileFolder"] + Path.DirectorySeparatorChar);

            // File Download Endpoint
            app.MapGet("/download", async (HttpContext http) =>
            {
                // InFolder returns null for a path that leaves the base folder, so with a base of
                // /data/files/ a file value of ../x.txt resolves to /data/x.txt and the request
                // gets a 404.
                var filePath = InFolder(baseFolder, http.Request.Query["file"].ToString());

                if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
                {
                    return Results.NotFound("File not found");
                }

                // The whole file is loaded into memory before the response is built.
                var fileBytes = await File.ReadAllBytesAsync(filePath);
                var fileName = Path.GetFileName(filePath);

                return Results.File(
                    fileBytes,
                    contentType: "application/octet-stream",
                    fileDownloadName: fileName
                );
            });

            // File Upload Endpoint
            app.MapPost("/upload", async (IFormFile uploadedFile, HttpContext http) =>
            {
                if (uploadedFile == null || uploadedFile.Length == 0)
                {
                    return Results.BadRequest("No file uploaded.");
                }

                var folderPath = http.Request.Query["folder"].ToString();

                if (string.IsNullOrWhiteSpace(folderPath))
                {
                    // fallback default folder
                    folderPath = baseFolder;
                }
                // An empty folder value falls back to the base folder itself; Path.Combine returns
                // an absolute second part unchanged, so that value passes the check.
                folderPath = InFolder(baseFolder, folderPath);
                if (folderPath == null)
                {
                    return Results.BadRequest("Folder outside the upload folder.");
                }

                Directory.CreateDirectory(folderPath); // ensure folder exists

                // GetFileName keeps only the last segment of the name the client sent, dropping
                // any directory parts; FileMode.Create overwrites a file of the same name.
                var savePath = Path.Combine(folderPath, Path.GetFileName(uploadedFile.FileName));

                using var stream = new FileStream(savePath, FileMode.Create);
                await uploadedFile.CopyToAsync(stream);

                return Results.Ok(new { message = "Upload successful", path = savePath });
            }).DisableAntiforgery();
        }

        /// <summary>
        /// The full path of path taken relative to baseFolder, or null when it leads outside it.
        /// </summary>
        private static string? InFolder(string baseFolder, string path)
        {
            var fullPath = Path.GetFullPath(Path.Combine(baseFolder, path));
            // The base folder ends with a separator, so a sibling such as /data/files2 does not
            // count as inside /data/files/; the comparison is ordinal and case-sensitive.
            return fullPath.StartsWith(baseFolder, StringComparison.Ordinal) ? fullPath : null;
        }
    }
}
