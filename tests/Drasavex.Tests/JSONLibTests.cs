/*
 * Tests JSONLib.ReadFileListAsync against files on disk. Each test points LauncherAPIUrl at a
 * fresh temporary folder as a file URI, so WebClient reads the written file as the server's
 * answer.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Drasavex.Classes;
using Drasavex.Properties;
using Xunit;

namespace Drasavex.Tests
{
    // Each test points Settings.Default.LauncherAPIUrl at its own folder; xunit runs the tests of
    // one class one at a time.
    public class JSONLibTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public JSONLibTests()
        {
            Directory.CreateDirectory(folder);
            // A file URI, so LauncherAPIUrl + "/" + api_type_key names the file each test writes.
            Settings.Default.LauncherAPIUrl = new Uri(folder).AbsoluteUri;
        }

        public void Dispose()
        {
            // Recursive, so the written list file goes with the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task ReadsEachListedFile()
        {
            File.WriteAllText(Path.Combine(folder, JSONLib.api_type_key),
                "{\"files\":[{\"path\":\"system/settings.ini\",\"modified\":1700000000,\"size\":120}," +
                "{\"path\":\"Data/System/l2.ini\",\"modified\":1700000500,\"size\":7}]}");

            var files = await JSONLib.ReadFileListAsync();

            Assert.Equal(2, files.Count);
            // Tuples compare by value, and the list keeps the server's order.
            Assert.Equal(("system/settings.ini", 1700000000L, 120L), files[0]);
            Assert.Equal(("Data/System/l2.ini", 1700000500L, 7L), files[1]);
        }

        /// <summary>
        /// Invalid JSON and an object without "files" must both throw rather than give an empty
        /// list.
        /// </summary>
        [Theory]
        [InlineData("<html>Not found</html>")]
        [InlineData("{\"error\":\"no list\"}")]
        public async Task ListThatIsNotAFileListThrows(string answer)
        {
            File.WriteAllText(Path.Combine(folder, JSONLib.api_type_key), answer);

            await Assert.ThrowsAnyAsync<Exception>(() => JSONLib.ReadFileListAsync());
        }
    }
}
