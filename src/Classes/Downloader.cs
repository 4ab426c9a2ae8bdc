/*
 * Compares the server's game-file list with the local game folder and downloads the files that
 * differ, showing progress in the launcher window. CreateDownloadList fills the shared static
 * DownloadData and this instance's listedSizes. DownloadUpdatesAsync reads both, so it must follow
 * a CreateDownloadList call on the same instance, either directly or through
 * IsNewUpdateAvailableAsync. Downloads run concurrently under a semaphore, and each file is
 * stamped with its listed time so the next comparison matches. On success the window shows the
 * game as up to date and the next update check is pushed ten minutes ahead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Drasavex.Models;

namespace Drasavex.Classes
{
    public class Downloader
    {
        // The settings dialog offers 1 to 16 files at once.
        public static int MAX_THREADS = 4;
        /// <summary>
        /// Built once, when the class is first used, so later changes to LauncherAPIUrl do not
        /// reach this URL.
        /// </summary>
        public static string GameFilesFolderUrl = Drasavex.Properties.Settings.Default.LauncherAPIUrl + "/gamefiles";
        /// <summary>
        /// Shared by every instance and replaced wholesale by each CreateDownloadList.
        /// </summary>
        public static DownloadData DownloadData = new DownloadData();

        // The game folder beside the launcher, the one that PerformRepair clears.
        private static string GameFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drasavex Phoenix");

        private LauncherWindow launcherWindow;
        /// <summary>
        /// Listed byte size per listed path. DownloadUpdatesAsync uses it for the total and for
        /// each finished file's count.
        /// </summary>
        private Dictionary<string, long> listedSizes = new Dictionary<string, long>();

        public Downloader(LauncherWindow _launcherWindow)
        {
            launcherWindow = _launcherWindow;
        }

        /// <summary>
        /// Lists every file of the server's list in ModifiedTimeList, and in DownloadList each one
        /// that is missing from the game folder or whose last write time is not the listed one.
        /// </summary>
        public async Task CreateDownloadList()
        {
            var files = await JSONLib.ReadFileListAsync();

            // New lists on each call, so repeated checks do not accumulate entries.
            DownloadData.DownloadList = new List<KeyValuePair<string, string>>();
            DownloadData.ModifiedTimeList = new List<KeyValuePair<string, long>>();
            listedSizes.Clear();
            foreach (var file in files)
            {
                // For example, "system/settings.ini" becomes GameFolder\system\settings.ini on
                // Windows.
                string localPath = Path.Combine(GameFolder, file.Path.Replace('/', Path.DirectorySeparatorChar));
                DownloadData.ModifiedTimeList.Add(new KeyValuePair<string, long>(file.Path, file.Modified));
                listedSizes[file.Path] = file.Size;

                // Compared in whole Unix seconds, so any difference in either direction, even a
                // newer local file, queues a download.
                if (!File.Exists(localPath) || new DateTimeOffset(File.GetLastWriteTimeUtc(localPath)).ToUnixTimeSeconds() != file.Modified)
                {
                    DownloadData.DownloadList.Add(new KeyValuePair<string, string>(file.Path, localPath));
                }
            }
        }

        public async Task<bool> IsNewUpdateAvailableAsync()
        {
            await CreateDownloadList();
            // Also refreshes DownloadData as a side effect, ready for DownloadUpdatesAsync.
            return DownloadData.DownloadList.Count > 0;
        }

        /// <summary>
        /// Downloads every DownloadList file, MAX_THREADS at once, and gives each the listed last
        /// write time so the next check finds it current. Progress events come back on the
        /// window's thread, so the counters below need no lock. A failed download is rethrown
        /// with Update enabled again.
        /// </summary>
        public async Task DownloadUpdatesAsync()
        {
            var modifiedTimes = new Dictionary<string, long>();
            foreach (var file in DownloadData.ModifiedTimeList)
            {
                modifiedTimes[file.Key] = file.Value;
            }
            // The total comes from the listed sizes, not from what the server sends. A path
            // missing from listedSizes throws here.
            long totalSize = DownloadData.DownloadList.Sum(file => listedSizes[file.Key]);
            var receivedSizes = new Dictionary<string, long>();
            var stopwatch = Stopwatch.StartNew();

            void ShowProgress(string path, int filePercent)
            {
                // Sums the latest byte count of every file, so overlapping downloads add up; 3 MB
                // and 1 MB in flight show 4 MB.
                long downloaded = receivedSizes.Values.Sum();
                // An empty list or all-zero sizes would divide by zero, so they read as 100%; 25
                // MB of 100 MB gives 25.
                int totalPercent = totalSize > 0 ? (int)(downloaded * 100 / totalSize) : 100;

                launcherWindow.DL_FileNamePreFix.Text = "Downloading: ";
                launcherWindow.DL_FileName.Text = path;
                launcherWindow.DL_FilePercent.Text = filePercent + "%";
                launcherWindow.DownloadBar1.Value = filePercent;
                launcherWindow.DL_SizeDownloaded.Text = FormatSize(downloaded);
                launcherWindow.DL_TotalPercentage.Text = totalPercent + "% ";
                // The floor of 0.001 s avoids dividing by zero right after the start. The speed is
                // an average over the whole run.
                launcherWindow.DL_Speed.Text = FormatSize((long)(downloaded / Math.Max(stopwatch.Elapsed.TotalSeconds, 0.001))) + "/s";
                launcherWindow.DownloadBar2.Value = totalPercent;
            }

            // Disabled so a second run cannot start; it is re-enabled here only on failure.
            launcherWindow.UpdateButton.IsEnabled = false;
            launcherWindow.SPDLPlaceholder.Visibility = Visibility.Hidden;
            launcherWindow.DL_TotalSize.Text = " / " + FormatSize(totalSize);
            try
            {
                // Every task is created at once, but at most MAX_THREADS get past WaitAsync at the
                // same time.
                using (var slots = new SemaphoreSlim(MAX_THREADS))
                {
                    await Task.WhenAll(DownloadData.DownloadList.Select(async file =>
                    {
                        await slots.WaitAsync();
                        try
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(file.Value));
                            using (WebClient client = new WebClient())
                            {
                                client.DownloadProgressChanged += (s, e) =>
                                {
                                    receivedSizes[file.Key] = e.BytesReceived;
                                    ShowProgress(file.Key, e.ProgressPercentage);
                                };
                                await client.DownloadFileTaskAsync(GameFilesFolderUrl + "/" + file.Key, file.Value);
                            }
                            // Runs only after the file is complete, so CreateDownloadList's time
                            // comparison then matches.
                            File.SetLastWriteTimeUtc(file.Value, DateTimeOffset.FromUnixTimeSeconds(modifiedTimes[file.Key]).UtcDateTime);
                            // Counts the file at its listed size, so the total reaches 100% even
                            // if the last progress event stopped short.
                            receivedSizes[file.Key] = listedSizes[file.Key];
                            ShowProgress(file.Key, 100);
                        }
                        finally
                        {
                            // Released in finally so a failed file frees its slot. WhenAll still
                            // waits for the rest before throwing.
                            slots.Release();
                        }
                    }));
                }
            }
            catch
            {
                launcherWindow.UpdateButton.IsEnabled = true;
                throw;
            }
            finally
            {
                // The placeholder shares the file's rows, so the file's texts are cleared under it.
                launcherWindow.DL_FileNamePreFix.Text = "";
                launcherWindow.DL_FileName.Text = "";
                launcherWindow.DL_FilePercent.Text = "";
                launcherWindow.SPDLPlaceholder.Visibility = Visibility.Visible;
            }

            launcherWindow.ShowGameUpToDate();
            // Now plus 600000 ms, which is ten minutes.
            LauncherWindow.lastCheckedForUpdates = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + (10 * 60 * 1000);
        }

        private static string FormatSize(long bytes)
        {
            // 1048576 is 1024 × 1024, so 5242880 bytes gives "5.00 MB".
            return (bytes / 1048576.0).ToString("0.00") + " MB";
        }
    }
}
