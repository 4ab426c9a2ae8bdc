using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Drasavex.Classes
{
    public static class JSONLib
    {
        // Names the list that the selected server's card reads, under LauncherAPIUrl.
        public static string api_type_key = "gamefiles_list";

        /// <summary>
        /// Reads every listed game file: its path (relative, with '/'), its last write time in UTC
        /// Unix seconds and its size. A list that can't be fetched, or has no files array, throws
        /// rather than reading as empty, which would tell the player the game is up to date.
        /// </summary>
        public static async Task<List<(string Path, long Modified, long Size)>> ReadFileListAsync()
        {
            string response;
            using (WebClient client = new WebClient())
            {
                response = await client.DownloadStringTaskAsync(Drasavex.Properties.Settings.Default.LauncherAPIUrl + "/" + api_type_key);
            }

            dynamic jsonResponse = JsonConvert.DeserializeObject(response);
            var files = new List<(string Path, long Modified, long Size)>();
            foreach (var file in jsonResponse.files)
            {
                files.Add(((string)file.path, (long)file.modified, (long)file.size));
            }
            return files;
        }
    }
}
