/*
 * Drives the launcher's main window. On load it first checks the launcher's own version and, when
 * the remote version string differs, replaces the launcher through a helper process. It then runs
 * a one-time folder repair tracked in extra.json, asks the Downloader whether game files need
 * updating, and switches between the Play and Update buttons. A ten-minute deadline stored in
 * lastCheckedForUpdates decides whether Play launches the game or runs that check again. Server
 * cards set the Downloader's static API key, file URL and executable before re-checking, while a
 * tray icon, a WM_GETMINMAXINFO hook and a shared cleanup routine handle the window itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Text;
using Newtonsoft.Json;
using Drasavex.Classes;
using Drasavex.Models;
using Drasavex.New_Controls;
using System.IO;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Net;
using System.Diagnostics;
using LiteDB;
using System.Management;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Net.WebSockets;
using System.Threading;
using Drasavex.Properties;
using System.Windows.Interop;

namespace Drasavex
{
    public partial class LauncherWindow : Window
    {
        public const bool ENABLE_TRAY_MINIMIZE = false;
        public const bool ENABLE_VERSION_CHECK = true;
        /// <summary>
        /// Marker file next to the executable. CheckForceDeleteAsync reads its force_deleted flag
        /// and UpdateForceDeleteStatusAsync rewrites it, so the repair runs once unless the file is
        /// removed or the flag is set back to false.
        /// </summary>
        private static string FORCE_DELETE_CHECK_FILE = AppDomain.CurrentDomain.BaseDirectory + "/extra.json";
        private static string CURRENT_IP = "no_ip";

        #region Fields
        private ClientWebSocket _ws;
        private CancellationTokenSource _wsCts;
        private CancellationTokenSource _mainCts = new CancellationTokenSource();

        private static bool debug = false;
        private static bool debuggab = false;
        private const bool DEBUG_JSON_ONLY = false;

        public static bool IGNORE_SYSTEM_PROCESSES = true;
        /// <summary>
        /// Executable started by Play; it is initialized from settings and reset to the same
        /// setting whenever the Phoenix card is chosen.
        /// </summary>
        public static string exeRun = Drasavex.Properties.Settings.Default.Lineage2ExeName;

        /// <summary>
        /// Unix time in milliseconds until which Play may launch without re-checking.
        /// CheckForUpdates sets it ten minutes ahead, and the starting value of zero means the
        /// first Play click always triggers a check.
        /// </summary>
        public static long lastCheckedForUpdates = 0;

        private NotifyIcon _notifyIcon;
        private ContextMenuStrip _contextMenu;
        private bool _isExplicitClose = false;
        private bool _isWebSocketConnected;

        /// <summary>
        /// Mirrors the Win32 POINT with sequential layout so it can be marshalled inside
        /// MINMAXINFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] public struct POINT { public int x, y; public POINT(int x, int y) { this.x = x; this.y = y; } }
        /// <summary>
        /// Declared as a class so GetMonitorInfo receives it by reference and fills it in place;
        /// cbSize is preset to the marshalled size, which Win32 requires before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }
        /// <summary>
        /// Win32 RECT with value equality. Width uses the absolute difference while Height does
        /// not, and IsEmpty treats zero or negative extent as empty, so left 10 and right 10 is
        /// empty.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] public struct RECT { public int left, top, right, bottom; public static readonly RECT Empty; public int Width { get { return Math.Abs(right - left); } } public int Height { get { return bottom - top; } } public RECT(int left, int top, int right, int bottom) { this.left = left; this.top = top; this.right = right; this.bottom = bottom; } public RECT(RECT rcSrc) { this.left = rcSrc.left; this.top = rcSrc.top; this.right = rcSrc.right; this.bottom = rcSrc.bottom; } public bool IsEmpty { get { return left >= right || top >= bottom; } } public override string ToString() { if (this == Empty) return "RECT {Empty}"; return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }"; } public override bool Equals(object obj) { if (!(obj is RECT)) return false; return (this == (RECT)obj); } public override int GetHashCode() { return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode(); } public static bool operator == (RECT rect1, RECT rect2) { return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom); } public static bool operator != (RECT rect1, RECT rect2) { return !(rect1 == rect2); } }
        /// <summary>
        /// Field order matches the native MINMAXINFO so Marshal.PtrToStructure can read the
        /// message's lParam directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] public struct MINMAXINFO { public POINT ptReserved; public POINT ptMaxSize; public POINT ptMaxPosition; public POINT ptMinTrackSize; public POINT ptMaxTrackSize; }
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        static extern bool IsWindow(IntPtr hWnd);

        #endregion
        #region P/Invoke (Monitor helpers)
        [DllImport("user32")] internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);
        [DllImport("User32")] internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Hook attached in the constructor's SourceInitialized handler. Only WM_GETMINMAXINFO is
        /// handled and marked handled; every other message passes on with handled left false.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x0024)
            { // WM_GETMINMAXINFO
                WmGetMinMaxInfo(hwnd, lParam);
                handled = true;
            }
            return (IntPtr)0;
        }

        /// <summary>
        /// Adjusts the maximize size and position the system proposes so a maximized window covers
        /// the work area of the nearest monitor rather than the whole monitor. Example: a 1920 by
        /// 1080 monitor with a 40 pixel taskbar at the bottom has a work area bottom of 1040,
        /// giving ptMaxSize 1920 by 1040 at position 0,0. With the taskbar on the left, the work
        /// area left is 40 and ptMaxPosition.x becomes 40.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            // If no monitor is found, the structure is written back unchanged.
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }
            // Writes the edited copy back into the native buffer; without this the changes would
            // stay in the managed copy only.
            Marshal.StructureToPtr(mmi, lParam, true);
        }
        #endregion      
        
        /// <summary>
        /// Starts with the Phoenix card selected and its label set, matching the default exeRun and
        /// the exact label text PerformRepair uses to pick the Phoenix folder.
        /// </summary>
        public LauncherWindow()
        {
            InitializeComponent();
            System.Windows.Application.Current.Exit += OnApplicationExit;
            app_selected.Text = "Selected: Phoenix";
            Play_Main.IsSelected = true;

            // Hook Window Procedure
            SourceInitialized += (s, e) => {
                // The native handle exists only once SourceInitialized fires, so the hook is
                // attached there rather than directly in the constructor.
                HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WindowProc);
            };

            // Initialize NotifyIcon
            InitializeNotifyIcon();
        }

        private void InitializeNotifyIcon()
        {
            // The tray icon is shown as soon as the window is constructed and stays until
            // CleanupResources hides and disposes it.
            _notifyIcon = new NotifyIcon();
            // Uses the launcher's own executable icon for the tray.
            _notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Process.GetCurrentProcess().MainModule.FileName);
            _notifyIcon.Visible = true;
            _notifyIcon.Text = "Drasavex Launcher";

            _notifyIcon.DoubleClick += (s, e) => ShowWindow();
            _notifyIcon.MouseClick += (s, e) => {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    ShowWindow();
            };

            // Create Context Menu
            _contextMenu = new ContextMenuStrip();
            // Open restores the window; Close runs the full exit path, including the settings
            // save.
            _contextMenu.Items.Add("Open", null, (s, e) => ShowWindow());
            _contextMenu.Items.Add("Close", null, (s, e) => ExitApplication());
            _notifyIcon.ContextMenuStrip = _contextMenu;
        }

        /// <summary>
        /// Restores the window from the tray or a minimized state. Toggling Topmost on and then off
        /// brings the window in front of others without leaving it pinned on top.
        /// </summary>
        private void ShowWindow()
        {
            this.Show();
            this.WindowState = WindowState.Normal;
            this.Activate();
            this.Topmost = true;
            this.Topmost = false;
        }

        /// <summary>
        /// Sets _isExplicitClose, tears down resources, saves user settings and closes the window.
        /// Close then runs OnClosing, which calls CleanupResources a second time; the null checks
        /// there leave that pass with nothing to dispose.
        /// </summary>
        private async void ExitApplication()
        {
            _isExplicitClose = true;
            
            // Explicitly stop all background tasks first
            CleanupResources();
            
            // A failed settings save is only logged, and only when debug is on, so closing still
            // proceeds.
            try {
                Drasavex.Properties.Settings.Default.Save();
            } catch (Exception ex) {
                if (debug) Console.WriteLine("[DEBUG] Error during final notification: " + ex.Message);
            }

            this.Close();
        }

        /// <summary>
        /// Cancels first so any task watching _mainCts or _wsCts sees cancellation before the
        /// sources are disposed. Each object is then disposed and set to null, so repeated calls
        /// find nothing left to release.
        /// </summary>
        private void CleanupResources()
        {
            // Cancel all background tasks to allow clean exit
            _mainCts?.Cancel();
            _wsCts?.Cancel();

            // Removes the handler added in the constructor so the application no longer holds a
            // reference to this window.
            System.Windows.Application.Current.Exit -= OnApplicationExit;

            // Cleanup Tray Icon
            if (_notifyIcon != null)
            {
                // Hiding the icon before Dispose removes it from the notification area right away.
                _notifyIcon.Visible = false;
                _notifyIcon.Dispose();
                _notifyIcon = null;
            }

            if (_contextMenu != null)
            {
                _contextMenu.Dispose();
                _contextMenu = null;
            }

            // Cleanup WebSocket
            if (_ws != null)
            {
                try { _ws.Dispose(); } catch { }
                _ws = null;
            }
            
            if (_wsCts != null)
            {
                try { _wsCts.Dispose(); } catch { }
                _wsCts = null;
            }

            if (_mainCts != null)
            {
                try { _mainCts.Dispose(); } catch { }
                _mainCts = null;
            }
        }

        private async void ExitApplicationBtn()
        {
            ExitApplication();
        }

        private void OnApplicationExit(object sender, ExitEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every close, including the one ExitApplication triggers, so the tray icon and
        /// tokens are released however the window is closed.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            CleanupResources();

            // Final cleanup
            base.OnClosing(e);
        }

        /// <summary>
        /// Update checking starts as soon as the window is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CheckForUpdates();
        }

        public async Task<bool> CheckAndUpdateSelfAsync()
        {
            app_version.Text = "Version: Drasavex Updater " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string versionText = app_version.Text;
            using (var client = new WebClient())
            {
                var json = await client.DownloadStringTaskAsync(Drasavex.Properties.Settings.Default.LauncherVer);

                dynamic info = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                // Only the version property of the response is read.
                string latestVersion = info.version;
                string downloadUrl = Drasavex.Properties.Settings.Default.LauncherNew;

                string helperExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrasavexUpdaterHelper.exe");
                string helperUrl = Drasavex.Properties.Settings.Default.UpdaterHelperUrl;
                string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // The helper is fetched even when no update is pending, so it is already present
                // for a later update.
                if (!File.Exists(helperExe))
                {
                    using (var helperClient = new WebClient())
                    {
                        await helperClient.DownloadFileTaskAsync(helperUrl, helperExe);
                    }
                }

                if (currentVersion != latestVersion)
                {
                    app_version.Text = versionText + " Last version: " + latestVersion + "... Downloading...";

                    string tempFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drasavex_new.exe");
                    using (var launcherClient = new WebClient())
                    {
                        await launcherClient.DownloadFileTaskAsync(downloadUrl, tempFile);
                    }

                    // Start updater helper
                    var psi = new ProcessStartInfo
                    {
                        FileName = helperExe,
                        Arguments = $"\"{Process.GetCurrentProcess().MainModule.FileName}\" \"{tempFile}\"",
                        WindowStyle = ProcessWindowStyle.Hidden
                    };
                    Process.Start(psi);
                    // After shutdown is requested and true is returned, CheckForUpdates also ends
                    // the process with Environment.Exit.
                    System.Windows.Application.Current.Shutdown();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Lets the custom title area move the window.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// The close button goes through the full exit path, so settings are saved rather than only
        /// the window closed.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            ExitApplicationBtn();
        }

        /// <summary>
        /// Play launches only while the ten-minute deadline set by CheckForUpdates lies in the
        /// future. Example: a check finishing at time T stores T plus 600000 ms. A click at T plus
        /// 5 minutes starts exeRun and minimizes the window, while a click at T plus 11 minutes
        /// runs the check instead, and Play must be clicked again afterwards.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LauncherWindow.lastCheckedForUpdates > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
                {
                    Process.Start(LauncherWindow.exeRun);
                    WindowState = WindowState.Minimized;
                }
                else
                {
                    CheckForUpdates();
                }
            }
            catch
            {
                // Any exception from Process.Start lands here and shows this message with the
                // configured executable name.
                System.Windows.MessageBox.Show("The executable at \"" +
                    Drasavex.Properties.Settings.Default.Lineage2ExeName +
                    "\" was not found.");
            }
        }

        /// <summary>
        /// Builds the download list and then downloads it with a Downloader bound to this window;
        /// errors from either step are shown in the status text.
        /// </summary>
        private async void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var downloader = new Drasavex.Classes.Downloader(this);                
                await downloader.CreateDownloadList();
                await downloader.DownloadUpdatesAsync();
            }
            catch (Exception exp)
            {
                DL_TextPlaceholder.Text = "The update failed: " + exp.Message;
            }
        }

        //Clears files so that the client can be repaired.
        public async void PerformRepair()
        {
            // The folder follows the selection label. Exactly "Selected: Phoenix" maps to Drasavex
            // Phoenix, and any other label, including "Selected: Test", maps to Drasavex
            // LocalHost.
            string gamePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, app_selected.Text == "Selected: Phoenix" ? "Drasavex Phoenix" : "Drasavex LocalHost");

            string[] folderPaths = new[]
            {
                System.IO.Path.Combine(gamePath, "Data", "System"),
                System.IO.Path.Combine(gamePath, "systemEU"),
                System.IO.Path.Combine(gamePath, "system-eu")
            };

            // Each folder is deleted recursively; a failure on one is reported and the loop moves
            // on to the next.
            foreach (var folderPath in folderPaths)
            {
                try
                {
                    if (Directory.Exists(folderPath))
                    {
                        Directory.Delete(folderPath, true);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("Failed to delete folder " + folderPath + ": " + ex.Message);
                }
            }

            // Restart the update process to fresh download everything
            await this.Dispatcher.InvokeAsync(() => CheckForUpdates());
        }

        /// <summary>
        /// Runs the whole check in order: self update, one-time repair, then game files. While it
        /// runs, Start and Update are hidden and the server cards are disabled, and the one-second
        /// delay keeps the checking message on screen. On success it sets the Play deadline ten
        /// minutes ahead. On any exception the deadline is left unchanged, the cards are re-enabled
        /// and the error is shown, while Start and Update stay hidden.
        /// </summary>
        private async void CheckForUpdates()
        {   
            try
            {
                if (ENABLE_VERSION_CHECK)
                {
                    //CHECK SELF VERSION
                    if (await CheckAndUpdateSelfAsync())
                    {
                        //Exit
                        Environment.Exit(0);
                        return;
                    }
                }

                // Runs before the game file check. When it repairs, PerformRepair is not awaited
                // and itself queues another CheckForUpdates.
                await CheckForceDeleteAsync();

                StartButton.IsEnabled = false;

                var downloader = new Drasavex.Classes.Downloader(this);
                
                SPDLPlaceholder.Visibility = Visibility.Visible;
                DL_TextPlaceholder.Text = "Checking for new updates.";

                UpdateButton.Visibility = Visibility.Hidden;
                StartButton.Visibility = Visibility.Hidden; // Ensure Play is hidden while checking
                await System.Threading.Tasks.Task.Delay(1000);
                Play_Main.IsEnabled = false;
                Play_Test.IsEnabled = false;
                // When updates are available only Update is shown; otherwise ShowGameUpToDate
                // shows Play.
                if (await downloader.IsNewUpdateAvailableAsync())
                {
                    StartButton.IsEnabled = false;
                    StartButton.Visibility = Visibility.Hidden;
                    UpdateButton.IsEnabled = true;
                    UpdateButton.Visibility = Visibility.Visible;
                    Play_Main.IsEnabled = true;
                    Play_Test.IsEnabled = true;
                    DL_TextPlaceholder.Text = "Updates are available!";
                }
                else
                {
                    ShowGameUpToDate();
                }

                // 10 * 60 * 1000 is ten minutes in milliseconds, the window PlayButton_Click uses.
                LauncherWindow.lastCheckedForUpdates = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + (10 * 60 * 1000);

            }
            catch (Exception ex)
            {
                // The cards are enabled again so that the Phoenix card can check once more.
                Play_Main.IsEnabled = true;
                Play_Test.IsEnabled = true;
                DL_TextPlaceholder.Text = "Could not check for updates: " + ex.Message;
            }
        }

        // Also where a finished download leaves the window.
        public void ShowGameUpToDate()
        {
            StartButton.IsEnabled = true;
            StartButton.Visibility = Visibility.Visible;
            UpdateButton.IsEnabled = false;
            UpdateButton.Visibility = Visibility.Hidden;
            Play_Main.IsEnabled = true;
            Play_Test.IsEnabled = true;
            DL_TextPlaceholder.Text = "Your game is up to date. You can now start the game.";
        }


        /// <summary>
        /// Returns true when it triggered a repair, which happens when extra.json is missing or
        /// when its force_deleted value is absent, null or false. It then writes force_deleted true
        /// so later checks skip the repair. It returns false when the flag is already true or when
        /// reading or parsing fails, and in both cases no repair runs.
        /// </summary>
        private async Task<bool> CheckForceDeleteAsync()
        {
            try
            {
                if (File.Exists(FORCE_DELETE_CHECK_FILE))
                {
                    dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(await System.Threading.Tasks.Task.Run(() => File.ReadAllText(FORCE_DELETE_CHECK_FILE)));

                    // The null-coalescing default makes a file without force_deleted behave like
                    // false. For example, an empty JSON object triggers a repair, while
                    // force_deleted set to true does not.
                    if (!(bool)(data.force_deleted ?? false))
                    {
                        // Started without awaiting, so the status file is written while the
                        // deletions may still be running.
                        PerformRepair();
                        await UpdateForceDeleteStatusAsync(true);
                        return true;
                    }
                }
                else
                {
                    // Missing file.. Just clear everything.
                    PerformRepair();
                    await UpdateForceDeleteStatusAsync(true);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites extra.json with a single force_deleted property. Write errors are swallowed,
        /// so a failed write means the repair runs again on the next check.
        /// </summary>
        private async Task UpdateForceDeleteStatusAsync(bool status)
        {
            try
            {
                var data = new { force_deleted = status };
                var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                await System.Threading.Tasks.Task.Run(() => File.WriteAllText(FORCE_DELETE_CHECK_FILE, jsonData));
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Each link button opens its configured URL through Process.Start and ignores any failure
        /// to launch it.
        /// </summary>
        private void BtnHome_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.HomeUrl); } catch { }
        }
        private void BtnDownloads_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.DownloadsUrl); } catch { }
        }
        private void BtnStreamers_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.StreamersUrl); } catch { }
        }
        private void BtnSupport_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.HomeUrl); } catch { }
        }
        private void BtnForum_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.ForumUrl); } catch { }
        }
        private void BtnStore_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.StoreUrl); } catch { }
        }
        private void BtnDiscord_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.DiscordUrl); } catch { }
        }
        private void BtnInstagram_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.InstagramUrl); } catch { }
        }
        private void BtnFacebook_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.FacebookUrl); } catch { }
        }
        private void BtnWhatsapp_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.WhatsappUrl); } catch { }
        }
        private void BtnTelegram_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.TelegramUrl); } catch { }
        }
        private void BtnTwitch_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.TwitchUrl); } catch { }
        }
        private void BtnYoutube_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Drasavex.Properties.Settings.Default.YoutubeUrl); } catch { }
        }

        /// <summary>
        /// Opens settings modally with the current Downloader thread count. The chosen count is
        /// applied only when the dialog returns true, so cancelling keeps the old value.
        /// </summary>
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            var settingsWin = new Drasavex.New_Controls.SettingsWindow(Classes.Downloader.MAX_THREADS);
            settingsWin.Owner = this;
            if (settingsWin.ShowDialog() == true)
            {
                Classes.Downloader.MAX_THREADS = settingsWin.SelectedThreads;
            }
        }

        private void Play_Origins_Click(object sender, RoutedEventArgs e)
        {
        }
        

        /// <summary>
        /// Refreshes the Phoenix card's server status first, then marks only this card selected. It
        /// points the shared static Downloader state at the Phoenix game files: API list key,
        /// executable, fresh empty download and modification lists, and the gamefiles URL. Finally
        /// it runs the update check again.
        /// </summary>
        private async void Play_Main_Click(object sender, RoutedEventArgs e)
        {
            await Play_Main.RefreshServerStatus();
            Play_Main.IsSelected = true;
            Play_Test.IsSelected = false;
            Play_Origins.IsSelected = false;
            Play_Local.IsSelected = false;
            Play_Local2.IsSelected = false;
            Classes.JSONLib.api_type_key = "gamefiles_list";
            exeRun = Drasavex.Properties.Settings.Default.Lineage2ExeName;
            app_selected.Text = "Selected: Phoenix";

            //Clear.
            Downloader.DownloadData.DownloadList = new List<KeyValuePair<string, string>>();
            // Both lists are replaced with new empty ones, so entries from a previous check are
            // not carried over.
            Downloader.DownloadData.ModifiedTimeList = new List<KeyValuePair<string, long>>();

            Downloader.GameFilesFolderUrl = Drasavex.Properties.Settings.Default.LauncherAPIUrl + "/gamefiles";
            CheckForUpdates();
        }


        /// <summary>
        /// Only changes the selection and label. It leaves exeRun, the API key, the download URL
        /// and the lists as they were, and starts no update check.
        /// </summary>
        private void Play_Test_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("Connecting to Test Server...");
            Play_Main.IsSelected = false;
            Play_Test.IsSelected = true;
            Play_Origins.IsSelected = false;
            Play_Local.IsSelected = false;
            Play_Local2.IsSelected = false;
            app_selected.Text = "Selected: Test";
        }

        



        private void Play_Local_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Play_Local2_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Trigger_Local(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// DragMove throws unless the left button is pressed, so the button state is checked before
        /// calling it.
        /// </summary>
        private void DragArea_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// Same press check as DragArea, for drags that start anywhere on the window.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
