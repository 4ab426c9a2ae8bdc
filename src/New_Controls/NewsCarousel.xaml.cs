/*
 * Shows fetched news articles one at a time, moves to the next every ten seconds, and offers a row
 * of clickable dots to jump to any article. Loading the control downloads the list, builds the
 * dots, renders the first article and starts the timer; unloading stops the timer. _currentIndex
 * is the shared state: the timer tick and dot clicks write it, and each change is followed by
 * re-rendering and recolouring the dots. Clicking the title or description opens that article's
 * link.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Threading;
using System;
using System.Net;
using Newtonsoft.Json;

namespace Drasavex.New_Controls
{
    public partial class NewsCarousel : UserControl
    {
        private List<Article> _newsItems;
        private int _currentIndex = 0;
        private DispatcherTimer _autoTimer;
        /// <summary>
        /// One ellipse per article in the same order as _newsItems, so a dot's position equals its
        /// article's index; empty when there are fewer than two articles.
        /// </summary>
        private List<Ellipse> _dots;

        // Cache these objects to avoid recreating them
        private FontFamily _mornFont;
        private SolidColorBrush _dotActiveBrush;
        private SolidColorBrush _dotInactiveBrush;

        public NewsCarousel()
        {
            InitializeComponent();
            _newsItems = new List<Article>();
            _dots = new List<Ellipse>();

            _mornFont = new FontFamily("/Drasavex;component/Assets/Fonts/#Morn");
            _dotActiveBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#942931"));
            _dotInactiveBrush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255));

            _autoTimer = new DispatcherTimer();
            _autoTimer.Interval = TimeSpan.FromSeconds(10);
            _autoTimer.Tick += AutoTimer_Tick;

            // Setup waits for Loaded because it fills the visual panels, and it can run again:
            // each load refetches the list and restarts at the first article.
            this.Loaded += NewsCarousel_Loaded;
            this.Unloaded += NewsCarousel_Unloaded;
        }



        private void NewsCarousel_Unloaded(object sender, RoutedEventArgs e)
        {
            _autoTimer?.Stop();
        }

        private async void NewsCarousel_Loaded(object sender, RoutedEventArgs e)
        {
            // Awaited so the dots and the first render see the fully replaced list, while the UI
            // stays responsive during the download.
            await InitializeNews();
            _currentIndex = 0;
            CreateDots();
            ShowCurrentNews();
            _autoTimer.Start();
        }

        /// <summary>
        /// Expects JSON with an "articles" array whose entries carry title, description and url.
        /// Any failure, whether from the network, parsing or the JSON shape, lands in the catch,
        /// which empties the list and warns the user, so a half-filled list is not kept.
        /// </summary>
        private async System.Threading.Tasks.Task InitializeNews()
        {
            try
            {
                string response;
                using (WebClient client = new WebClient())
                {
                    response = await client.DownloadStringTaskAsync(Drasavex.Properties.Settings.Default.newsArticleUrl);
                }

                dynamic jsonResponse = JsonConvert.DeserializeObject(response);

                _newsItems.Clear();
                foreach (var article in jsonResponse.articles)
                {
                    _newsItems.Add(new Article
                    {
                        Title = article.title,
                        Description = article.description,
                        Url = article.url
                    });
                }
            }
            catch (Exception ex)
            {
                // Leaves the list empty, which rendering, the tick and the dot code all treat as
                // nothing to show.
                LoadDefaultNews();
                MessageBox.Show($"Could not load news from server. Using default news.\nError: {ex.Message}",
                      "News Loading Error",
                      MessageBoxButton.OK,
                      MessageBoxImage.Warning);
            }
        }



        private void LoadDefaultNews()
        {
            _newsItems.Clear();
        }

        private void CreateDots()
        {
            DotsPanel.Children.Clear();
            _dots.Clear();

            // A single article needs no navigation, so no dots are drawn for zero or one items.
            if (_newsItems.Count <= 1)
            {
                return;
            }

            for (int i = 0; i < _newsItems.Count; i++)
            {
                Ellipse dot = new Ellipse
                {
                    Width = 12,
                    Height = 12,
                    Fill = i == 0 ? _dotActiveBrush : _dotInactiveBrush,
                    Margin = new Thickness(0, 0, 8, 0),
                    Cursor = Cursors.Hand
                };

                // Copied on each pass because a C# for-loop variable is shared by all closures;
                // without the copy every dot would see the final value, equal to Count, and index
                // past the list.
                int index = i;
                dot.MouseLeftButtonDown += (s, e) =>
                {
                    _currentIndex = index;
                    ShowCurrentNews();
                    UpdateDots();
                    // Restarts the countdown so the chosen article stays for a full ten seconds
                    // instead of the remainder of the interval.
                    RestartTimer();
                };

                DotsPanel.Children.Add(dot);
                _dots.Add(dot);
            }
        }

        private void ShowCurrentNews()
        {
            if (_newsItems.Count == 0) return;

            // _currentIndex stays in range because Loaded resets it with each new list, the tick
            // wraps it and dots only hold valid indices.
            Article currentNews = _newsItems[_currentIndex];

            ContentGrid.Children.Clear();

            TextBlock titleBlock = new TextBlock
            {
                Text = currentNews.Title,
                FontFamily = _mornFont,
                FontWeight = FontWeights.UltraBold,
                FontSize = 35,
                Foreground = Brushes.Black,
                VerticalAlignment = VerticalAlignment.Top,
                Cursor = Cursors.Hand
            };

            TextBlock descriptionBlock = new TextBlock
            {
                Text = currentNews.Description,
                FontFamily = _mornFont,
                FontWeight = FontWeights.Bold,
                FontSize = 25,
                Foreground = Brushes.Black,
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Bottom,
                MaxWidth = 500,
                Cursor = Cursors.Hand
            };

            // currentNews is captured per render, so a click opens the article that was on screen
            // when these blocks were built.
            titleBlock.MouseLeftButtonDown += (s, e) => OpenNewsUrl(currentNews.Url);
            descriptionBlock.MouseLeftButtonDown += (s, e) => OpenNewsUrl(currentNews.Url);

            ContentGrid.Children.Add(titleBlock);
            ContentGrid.Children.Add(descriptionBlock);
        }

        private void ClickableArea_Click(object sender, MouseButtonEventArgs e)
        {
        }

        private void OpenNewsUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ||
                    (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }

                try
                {
                    // UseShellExecute makes the system open the URL with its default handler
                    // instead of treating it as an executable path.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = url,
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Could not open URL: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        private void UpdateDots()
        {
            for (int i = 0; i < _dots.Count; i++)
            {
                // Recolours every dot, so a jump in either direction leaves only the current one
                // active.
                _dots[i].Fill = i == _currentIndex ? _dotActiveBrush : _dotInactiveBrush;
            }
        }

        private void AutoTimer_Tick(object sender, EventArgs e)
        {
            // Also keeps the modulo below from dividing by zero.
            if (_newsItems.Count == 0) return;

            // Wraps to the start: with three articles, index 2 becomes (2 + 1) % 3 = 0.
            _currentIndex = (_currentIndex + 1) % _newsItems.Count;
            ShowCurrentNews();
            UpdateDots();
        }

        private void RestartTimer()
        {
            _autoTimer.Stop();
            _autoTimer.Start();
        }
    }

    public class Article
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
