using System.Collections.Generic;

namespace Drasavex.Models
{
    /// <summary>
    /// What the last check found: every listed file with its modified time, and the files that
    /// must be downloaded, by listed path and local path.
    /// </summary>
    public class DownloadData
    {
        public List<KeyValuePair<string, string>> DownloadList = new List<KeyValuePair<string, string>>();
        public List<KeyValuePair<string, long>> ModifiedTimeList = new List<KeyValuePair<string, long>>();
    }
}
