/*
 * Runs the web app in memory and checks its download and upload endpoints against a temporary
 * folder. Each test instance creates a fresh temp folder, points the FileFolder setting at its
 * files subfolder, and deletes the whole folder on Dispose. The parent folder stays outside
 * FileFolder, so the tests can place a file just beyond it. Download must serve files by name and
 * answer 404 for missing or outside paths. Upload must save into a named subfolder, report the
 * saved path, and refuse a request without a file or with a folder outside.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace jalleNor.Tests
{
    public class FileTransferTests : IClassFixture<WebApplicationFactory<Program>>, IDisposable
    {
        private readonly HttpClient _client;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("files").FullName;

        // The endpoints' FileFolder is a subfolder, so _folder itself lies outside it.
        private string FileFolder => Path.Combine(_folder, "files");

        public FileTransferTests(WebApplicationFactory<Program> factory)
            => _client = factory.WithWebHostBuilder(b => b.UseSetting("FileFolder", FileFolder)).CreateClient();

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public async Task Download_returns_a_file_of_the_folder_or_404()
        {
            Directory.CreateDirectory(FileFolder);
            await File.WriteAllTextAsync(Path.Combine(FileFolder, "report.txt"), "totals");
            string outside = Path.Combine(_folder, "other.txt");
            await File.WriteAllTextAsync(outside, "private");

            var found = await _client.GetAsync("/download?file=report.txt");
            Assert.Equal("totals", await found.Content.ReadAsStringAsync());
            Assert.Equal("report.txt", found.Content.Headers.ContentDisposition!.FileName);

            // Full paths are escaped into the query. A path inside FileFolder that does not exist
            // answers 404, and so does a real file beside the folder.
            var missing = await _client.GetAsync("/download?file=" + Uri.EscapeDataString(Path.Combine(FileFolder, "none.txt")));
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            var elsewhere = await _client.GetAsync("/download?file=" + Uri.EscapeDataString(outside));
            Assert.Equal(HttpStatusCode.NotFound, elsewhere.StatusCode);
        }

        [Fact]
        public async Task Upload_writes_into_the_folder_and_needs_a_file()
        {
            // A local function, because each request needs its own content; the endpoint reads the
            // part named uploadedFile.
            MultipartFormDataContent Form() => new() { { new ByteArrayContent("hello"u8.ToArray()), "uploadedFile", "hello.txt" } };

            var response = await _client.PostAsync("/upload?folder=in", Form());

            response.EnsureSuccessStatusCode();
            string saved = Path.Combine(FileFolder, "in", "hello.txt");
            // The JSON reply gives the saved file's full path under the key path.
            Assert.Equal(saved, (await response.Content.ReadFromJsonAsync<Dictionary<string, string>>())!["path"]);
            Assert.Equal("hello", await File.ReadAllTextAsync(saved));

            var empty = await _client.PostAsync("/upload?folder=in", new MultipartFormDataContent { { new StringContent("x"), "other" } });
            Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);

            // An absolute folder outside FileFolder is refused, and no file appears there.
            var elsewhere = await _client.PostAsync("/upload?folder=" + Uri.EscapeDataString(_folder), Form());
            Assert.Equal(HttpStatusCode.BadRequest, elsewhere.StatusCode);
            Assert.False(File.Exists(Path.Combine(_folder, "hello.txt")));
        }
    }
}
