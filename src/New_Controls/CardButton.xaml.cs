/*
 * A Button card that holds its selection and its game-server status as dependency properties, so
 * its XAML can bind to them. RefreshServerStatus asks LauncherAPIUrl's server_status endpoint and
 * maps the JSON "status" string onto OnlineStatus.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace Drasavex.New_Controls
{
    public partial class CardButton : Button
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CardButton));

        // Null until the status is first asked, so the card shows none.
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(OnlineStatus?), typeof(CardButton));

        public CardButton()
        {
            InitializeComponent();
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public OnlineStatus? Status
        {
            get { return (OnlineStatus?)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Shows Automatic while the launcher server is asked, then its answer. A server that
        /// can't be reached, or answers anything but Online or GMOnly, reads Offline.
        /// </summary>
        public async Task RefreshServerStatus()
        {
            // Set before the request, so the card shows a checking state during the await.
            Status = OnlineStatus.Automatic;
            try
            {
                string response;
                using (WebClient client = new WebClient())
                {
                    response = await client.DownloadStringTaskAsync(Drasavex.Properties.Settings.Default.LauncherAPIUrl + "/server_status");
                }

                dynamic jsonResponse = JsonConvert.DeserializeObject(response);
                // The match is exact and case-sensitive, so "online" reads Offline.
                switch ((string)jsonResponse.status)
                {
                    case "Online":
                        Status = OnlineStatus.Online;
                        break;
                    case "GMOnly":
                        Status = OnlineStatus.GMOnly;
                        break;
                    default:
                        Status = OnlineStatus.Offline;
                        break;
                }
            }
            catch (Exception)
            {
                // Catches request failures and unreadable JSON alike, so the card never stays on
                // Automatic.
                Status = OnlineStatus.Offline;
            }
        }
    }
}
