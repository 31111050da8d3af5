/*
 * Shows a home page with three title texts whose colours cycle endlessly, and three columns of
 * cards filled from JSON feeds on a shared feed server. The constructor starts the colour loops,
 * then fires the three loads without awaiting them, so they run concurrently and each resumes on
 * the UI thread. Each load fetches a JSON array, turns it into `CardItem` objects and replaces its
 * panel's children with one styled card per item. `BattlepassPage` builds its own feed address
 * from `FeedsUrl`. A failed fetch or parse shows a message box and leaves that panel's earlier
 * cards in place.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BattlepassApp.Pages
{
    public partial class HomePage : Page
    {
        // Base address of the feed server for both pages; BATTLEPASS_FEEDS_URL overrides it.
        internal static readonly string FeedsUrl =
            Environment.GetEnvironmentVariable("BATTLEPASS_FEEDS_URL") ?? "https://feeds.example/battlepass-news/";

        public HomePage()
        {
            InitializeComponent();

            StartTitleAnimation(CardTitle1);
            StartTitleAnimation(CardTitle2);
            StartTitleAnimation(CardTitle3);

            LoadNewsAsync();
            LoadTasksAsync();
            LoadEventsAsync();
        }

        private void StartTitleAnimation(TextBlock title)
        {
            Storyboard sb = new();

            ColorAnimationUsingKeyFrames anim = new();
            Storyboard.SetTarget(anim, title);
            // The path animates the Color of the title's Foreground brush, so it works only when
            // that Foreground is a `SolidColorBrush`.
            Storyboard.SetTargetProperty(anim, new PropertyPath("(TextBlock.Foreground).(SolidColorBrush.Color)"));

            // It is a six-second loop in four 1.5-second legs: blue, purple, pink, orange, then
            // back to blue. The last frame equals the first, so each repeat starts without a jump.
            anim.KeyFrames.Add(new LinearColorKeyFrame(Color.FromRgb(45, 140, 255), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
            anim.KeyFrames.Add(new LinearColorKeyFrame(Color.FromRgb(139, 0, 255), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.5))));
            anim.KeyFrames.Add(new LinearColorKeyFrame(Color.FromRgb(255, 0, 127), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(3))));
            anim.KeyFrames.Add(new LinearColorKeyFrame(Color.FromRgb(255, 153, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(4.5))));
            anim.KeyFrames.Add(new LinearColorKeyFrame(Color.FromRgb(45, 140, 255), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(6))));
            anim.RepeatBehavior = RepeatBehavior.Forever;

            sb.Children.Add(anim);
            sb.Begin();
        }

        private async Task LoadNewsAsync()
        {
            await LoadCardContentAsync(
                FeedsUrl + "news.json",
                NewsStack);
        }

        private async Task LoadTasksAsync()
        {
            await LoadCardContentAsync(
                FeedsUrl + "dailytask.json",
                TasksStack);
        }

        private async Task LoadEventsAsync()
        {
            await LoadCardContentAsync(
                FeedsUrl + "events.json",
                EventsStack);
        }

        private async Task LoadCardContentAsync(string url, StackPanel stackPanel)
        {
            try
            {
                using HttpClient client = new();
                string json = await client.GetStringAsync(url);
                // With default options, JSON keys must match "Title", "Content" and "Date"
                // exactly; any missing key leaves that property null.
                var items = JsonSerializer.Deserialize<List<CardItem>>(json);

                // A feed of plain "null" or a null entry is rejected here, before the old cards go.
                if (items == null || items.Contains(null))
                    throw new JsonException("The feed holds no list or a null entry.");

                // Old cards are removed only after the new list has parsed and passed the null
                // check.
                stackPanel.Children.Clear();

                foreach (var item in items)
                {
                    Border border = new()
                    {
                        Background = new SolidColorBrush(Color.FromRgb(30, 30, 30)),
                        CornerRadius = new CornerRadius(6),
                        Margin = new Thickness(0, 0, 0, 5),
                        Padding = new Thickness(5),
                        Effect = new System.Windows.Media.Effects.DropShadowEffect
                        {
                            Color = Colors.Black,
                            Direction = 270,
                            ShadowDepth = 2,
                            Opacity = 0.4
                        }
                    };

                    StackPanel innerPanel = new();

                    TextBlock titleBlock = new()
                    {
                        Text = item.Title,
                        FontSize = 12,
                        FontWeight = FontWeights.Bold,
                        Foreground = Brushes.White
                    };

                    TextBlock dateBlock = new()
                    {
                        Text = item.Date,
                        FontSize = 9,
                        Foreground = Brushes.Gray,
                        Margin = new Thickness(0, 1, 0, 2)
                    };

                    TextBlock contentBlock = new()
                    {
                        Text = item.Content,
                        FontSize = 10,
                        TextWrapping = TextWrapping.Wrap,
                        Foreground = Brushes.White
                    };

                    innerPanel.Children.Add(titleBlock);
                    innerPanel.Children.Add(dateBlock);
                    innerPanel.Children.Add(contentBlock);

                    border.Child = innerPanel;
                    stackPanel.Children.Add(border);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; no retry follows, and the other two feeds
                // load independently.
                MessageBox.Show("Error loading content: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Holds one feed entry. `Date` is kept as the raw string and displayed as given.
    /// </summary>
    public class CardItem
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string Date { get; set; }
    }
}
