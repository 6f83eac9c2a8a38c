using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace jalleNor.Tests
{
    /// <summary>
    /// One app host is shared through the fixture. Each test instance gets its own temporary
    /// folder.
    /// </summary>
    public class FileTransferTests : IClassFixture<WebApplicationFactory<Program>>, IDisposable
    {
        private readonly HttpClient _client;
        private readonly string _folder = Directory.CreateTempSubdirectory("files").FullName;

        public FileTransferTests(WebApplicationFactory<Program> factory) => _client = factory.CreateClient();

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public async Task Download_returns_the_file_by_name_or_404()
        {
            string path = Path.Combine(_folder, "report.txt");
            await File.WriteAllTextAsync(path, "totals");

            // The file parameter is a full, escaped path. The returned download name is only the
            // file name.
            var found = await _client.GetAsync("/download?file=" + Uri.EscapeDataString(path));
            Assert.Equal("totals", await found.Content.ReadAsStringAsync());
            Assert.Equal("report.txt", found.Content.Headers.ContentDisposition!.FileName);

            var missing = await _client.GetAsync("/download?file=" + Uri.EscapeDataString(Path.Combine(_folder, "none.txt")));
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        }

        [Fact]
        public async Task Upload_writes_into_the_folder_and_needs_a_file()
        {
            string folder = Path.Combine(_folder, "in");
            // The file must arrive as the uploadedFile field; a form without it gets 400.
            var form = new MultipartFormDataContent { { new ByteArrayContent("hello"u8.ToArray()), "uploadedFile", "hello.txt" } };

            // The "in" folder does not exist yet; the upload creates it.
            var response = await _client.PostAsync("/upload?folder=" + Uri.EscapeDataString(folder), form);

            response.EnsureSuccessStatusCode();
            string saved = Path.Combine(folder, "hello.txt");
            // The response gives the saved path under "path".
            Assert.Equal(saved, (await response.Content.ReadFromJsonAsync<Dictionary<string, string>>())!["path"]);
            Assert.Equal("hello", await File.ReadAllTextAsync(saved));

            var empty = await _client.PostAsync("/upload?folder=" + Uri.EscapeDataString(folder), new MultipartFormDataContent { { new StringContent("x"), "other" } });
            Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        }
    }
}
