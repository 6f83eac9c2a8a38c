using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.IO;

namespace YourApp.Endpoints
{
    public static class FileTransferEndpoints
    {
        public static void MapFileTransferEndpoints(this IEndpointRouteBuilder app)
        {
            // File Download Endpoint
            app.MapGet("/download", async (HttpContext http) =>
            {
                var filePath = http.Request.Query["file"].ToString();

                // A blank or whitespace query value, or a path that is not an existing file,
                // returns 404 before any read is attempted.
                if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
                {
                    return Results.NotFound("File not found");
                }

                // The whole file is buffered in memory before the response is built.
                var fileBytes = await File.ReadAllBytesAsync(filePath);
                // Only the last path segment is sent as the download name.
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
                    folderPath = @"D:\Uploads";
                }

                Directory.CreateDirectory(folderPath); // ensure folder exists

                // Path.GetFileName drops any directory part of the client-supplied name, so the
                // file is written directly inside folderPath.
                var savePath = Path.Combine(folderPath, Path.GetFileName(uploadedFile.FileName));

                // FileMode.Create overwrites an existing file of the same name.
                using var stream = new FileStream(savePath, FileMode.Create);
                await uploadedFile.CopyToAsync(stream);

                return Results.Ok(new { message = "Upload successful", path = savePath });
            }).DisableAntiforgery();
        }
    }
}
