/*
 * Runs the battle-pass screen: it loads saved progress from a local JSON file, builds 20 default
 * tiers if none exist, fetches the allowed-player list from the feed server, and draws one card
 * per tier plus a progress bar toward the next threshold. All handlers share the `_data` object,
 * change it in place and write it back through `SaveData`. A one-second `DispatcherTimer` turns
 * the daily claim button on once `NextClaimAvailable` has passed. Claiming adds 100 XP, moves the
 * next claim 24 hours out, saves, and then redraws the bar and the cards.
 */
using BattlepassApp.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BattlepassApp.Pages
{
    public partial class BattlepassPage : Page
    {
        private BattlepassData _data;
        /// <summary>
        /// This stays null until the remote fetch finishes, and becomes an empty array if the fetch
        /// fails; `IsPlayerAllowed` denies every ID in both cases.
        /// </summary>
        private Models.PlayerInfo[] _allowedPlayers;
        private DispatcherTimer _dailyTimer;
        /// <summary>
        /// A relative path, so the file is read and written in the process's current working
        /// directory.
        /// </summary>
        private readonly string _savePath = "battlepass.json";
        /// <summary>
        /// Plain string concatenation, so `FeedsUrl` must end with a slash, as the default value
        /// does.
        /// </summary>
        private readonly string _allowedPlayersUrl = HomePage.FeedsUrl + "allowedplayers.json";

        public BattlepassPage()
        {
            InitializeComponent();

            // The order matters: `LoadData` replaces `_data`, `EnsureDefaultTiers` must then fill
            // it, and `LoadLevels` and `UpdateProgressBar` need a non-empty tier list, because
            // `Last()` throws on an empty one.
            LoadData();
            EnsureDefaultTiers();
            // This call is not awaited, so the constructor goes on at the first await.
            // `UpdateAccessStatus` below therefore shows "Locked" for any saved ID until the fetch
            // completes and the method calls it again.
            LoadAllowedPlayersAsync();
            UpdateAccessStatus();
            LoadLevels();
            UpdateProgressBar(animated: true);

            // Tägliche XP + Timer
            SetupDailyXPSystem();
        }

        private void LoadData()
        {
            if (File.Exists(_savePath))
            {
                string json = File.ReadAllText(_savePath);
                _data = JsonSerializer.Deserialize<BattlepassData>(json);
            }
            else
            {
                _data = new BattlepassData();
            }

            // Putting the saved ID into the box lets `UpdateAccessStatus` check it without any
            // user input.
            PlayerIdTextBox.Text = _data.PlayerId;
        }

        private void SaveData()
        {
            string json = JsonSerializer.Serialize(_data, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(_savePath, json);
        }

        private void EnsureDefaultTiers()
        {
            // The defaults start at 100 XP and grow by 25%, truncated each step: 100, 125, 156,
            // 195, 243, 303 and so on for 20 levels.
            if (_data.Tiers == null || _data.Tiers.Count == 0)
            {
                _data.Tiers = new List<BattlepassTier>();
                int xp = 100;
                for (int i = 1; i <= 20; i++)
                {
                    _data.Tiers.Add(new BattlepassTier
                    {
                        Level = i,
                        RewardName = "Reward for Level " + i,
                        RewardImage = "",
                        IsUnlocked = false,
                        XPRequired = xp
                    });
                    xp = (int)(xp * 1.25);
                }
                // The generated tiers are saved at once, so later starts load them instead of
                // rebuilding them.
                SaveData();
            }
        }

        private async Task LoadAllowedPlayersAsync()
        {
            try
            {
                using HttpClient client = new();
                // `GetStringAsync` throws on a non-success status code, which lands in the catch
                // below.
                string json = await client.GetStringAsync(_allowedPlayersUrl);
                var doc = JsonDocument.Parse(json);
                // If the property is missing, `_allowedPlayers` keeps its earlier value (null on
                // first load). A missing `Id` or `Username` makes `GetProperty` throw, and the
                // catch then empties the list.
                if (doc.RootElement.TryGetProperty("AllowedPlayers", out JsonElement playersElement))
                {
                    _allowedPlayers = playersElement.EnumerateArray()
                        .Select(p => new Models.PlayerInfo
                        {
                            Id = p.GetProperty("Id").GetString(),
                            Username = p.GetProperty("Username").GetString()
                        })
                        .ToArray();
                }
            }
            catch
            {
                _allowedPlayers = Array.Empty<Models.PlayerInfo>();
            }

            // This runs after both success and failure. The await resumed on the WPF dispatcher
            // context, so it may touch UI elements.
            UpdateAccessStatus();
        }

        private bool IsPlayerAllowed(string id, out string username)
        {
            username = null;
            if (_allowedPlayers == null || _allowedPlayers.Length == 0)
                return false;

            // IDs match by ordinal, case-insensitive comparison; if the list repeats an ID, the
            // first entry's username is used.
            var player = _allowedPlayers.FirstOrDefault(p =>
                string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));

            if (player != null)
            {
                username = player.Username;
                return true;
            }

            return false;
        }

        private void UpdateAccessStatus()
        {
            string id = PlayerIdTextBox.Text.Trim();
            if (string.IsNullOrWhiteSpace(id))
            {
                TopUsernameText.Text = "BattlePass - Locked";
                return;
            }

            if (IsPlayerAllowed(id, out string username))
            {
                TopUsernameText.Text = $"BattlePass - Access ({username})";
            }
            else
            {
                TopUsernameText.Text = "BattlePass - Locked";
            }
        }

        /// <summary>
        /// The ID is stored only if it is in the fetched list, so a click before the fetch
        /// completes is always refused.
        /// </summary>
        private void SavePlayerId_Click(object sender, RoutedEventArgs e)
        {
            string id = PlayerIdTextBox.Text.Trim();
            if (!IsPlayerAllowed(id, out string username))
            {
                MessageBox.Show("This player is not allowed.");
                // This refreshes the header because the text box now holds a refused ID; the saved
                // ID stays unchanged.
                UpdateAccessStatus();
                return;
            }

            _data.PlayerId = id;
            SaveData();
            TopUsernameText.Text = $"BattlePass - Access ({username})";
            MessageBox.Show("Saved.");
        }

        // ==================== Level-Karten ====================

        private void LoadLevels()
        {
            // The panel is cleared so that redraws after a claim don't add duplicate cards.
            LevelsPanel.Children.Clear();

            // One bitmap is shared by every card, locked or unlocked.
            BitmapImage lockIcon = new(new Uri("pack://application:,,,/Assets/level_icon.png"));

            foreach (var tier in _data.Tiers)
            {
                // Unlock state is recomputed from XP on every draw, overwriting the stored flag;
                // the new value is persisted only at the next `SaveData`.
                bool unlocked = _data.PlayerXP >= tier.XPRequired;
                tier.IsUnlocked = unlocked;

                StackPanel panel = new();

                panel.Children.Add(new TextBlock
                {
                    Text = "Level " + tier.Level,
                    Foreground = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(0, 10, 0, 5)
                });

                panel.Children.Add(new Image
                {
                    Source = lockIcon,
                    Width = 100,
                    Height = 100,
                    HorizontalAlignment = HorizontalAlignment.Center
                });

                panel.Children.Add(new TextBlock
                {
                    Text = tier.RewardName,
                    Foreground = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new Thickness(0, 5, 0, 0)
                });

                if (unlocked)
                {
                    panel.Children.Add(new TextBlock
                    {
                        Text = "Unlocked",
                        Foreground = Brushes.LightGreen,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Margin = new Thickness(0, 3, 0, 0),
                        FontWeight = FontWeights.Bold
                    });
                }

                var border = new Border
                {
                    Width = 140,
                    Height = 170,
                    Background = new SolidColorBrush(unlocked
                        ? Color.FromRgb(45, 140, 255)     // blau bei unlock
                        : Color.FromRgb(30, 30, 30)),     // dunkel wenn locked
                    Margin = new Thickness(10),
                    Child = panel
                };

                LevelsPanel.Children.Add(border);
            }
        }

        private void UpdateProgressBar(bool animated = false)
        {
            // The next tier is the lowest threshold above the current XP. Example: with 200 XP and
            // default thresholds, it is 243, so the text reads "Next level in 43 XP".
            var nextTier = _data.Tiers.OrderBy(t => t.XPRequired)
                                      .FirstOrDefault(t => t.XPRequired > _data.PlayerXP);

            // Once XP passes every threshold, the bar's maximum becomes the list's last tier plus
            // 200. With the default 20 tiers, that last tier is also the highest one.
            LevelProgressBar.Maximum = nextTier?.XPRequired
                ?? _data.Tiers.Last().XPRequired + 200;

            // `remaining` is clamped at 0 so XP above the fallback maximum never shows a negative
            // number.
            int remaining = (int)LevelProgressBar.Maximum - _data.PlayerXP;
            if (remaining < 0) remaining = 0;
            NextLevelText.Text = "Next level in " + remaining + " XP";

            if (!animated)
            {
                // The bar's value is total XP, not XP gained within the current level.
                LevelProgressBar.Value = _data.PlayerXP;
                return;
            }

            // Each animated update replays the fill from 0 to the current XP over one second,
            // easing in and out over 30% of the time at each end.
            var anim = new DoubleAnimation
            {
                From = 0,
                To = _data.PlayerXP,
                Duration = TimeSpan.FromSeconds(1),
                AccelerationRatio = 0.3,
                DecelerationRatio = 0.3
            };

            LevelProgressBar.BeginAnimation(ProgressBar.ValueProperty, anim);
            // The gold flash runs on every animated update, whether or not a tier was crossed.
            AnimateLevelUpEffect();
        }

        private void AnimateLevelUpEffect()
        {
            // A fresh brush on each call replaces the bar's background, then fades from gold to
            // grey over one second.
            var brush = new SolidColorBrush(Color.FromRgb(255, 215, 0));
            LevelProgressBar.Background = brush;

            var anim = new ColorAnimation
            {
                From = Color.FromRgb(255, 215, 0),
                To = Color.FromRgb(80, 80, 80),
                Duration = TimeSpan.FromSeconds(1)
            };

            brush.BeginAnimation(SolidColorBrush.ColorProperty, anim);
        }

        // ==================== Ein Button 100 XP pro Tag ====================

        private void SetupDailyXPSystem()
        {
            // A `NextClaimAvailable` still at `DateTime.MinValue` counts as never set, which makes
            // the first claim available at once.
            if (_data.NextClaimAvailable == DateTime.MinValue)
                _data.NextClaimAvailable = DateTime.Now;

            // Button-Text hart setzen - egal was im XAML steht
            ClaimDailyXPButton.Content = "Claim 100 XP";

            // Ticks every second while the page is shown to refresh the countdown and turn the
            // button on when the wait ends.
            _dailyTimer = new DispatcherTimer();
            _dailyTimer.Interval = TimeSpan.FromSeconds(1);
            _dailyTimer.Tick += (s, e) => UpdateDailyTimer();
            _dailyTimer.Start();
            // These handlers pause the countdown while the page is off screen and resume it when
            // the page is shown again.
            Unloaded += (s, e) => _dailyTimer.Stop();
            Loaded += (s, e) => _dailyTimer.Start();

            // This sets the button state right away instead of waiting up to a second for the
            // first tick.
            UpdateDailyTimer();
        }

        private void ClaimDailyXPButton_Click(object sender, RoutedEventArgs e)
        {
            // The time is checked again here, independent of the button's enabled state.
            if (DateTime.Now < _data.NextClaimAvailable)
            {
                MessageBox.Show("Not available yet.");
                return;
            }

            _data.PlayerXP += 100;
            // The next window starts 24 hours after the actual claim time, not after the previous
            // availability time.
            _data.NextClaimAvailable = DateTime.Now.AddHours(24);

            SaveData();
            UpdateProgressBar(animated: true);
            // Cards are rebuilt after the XP change so that newly reached tiers show as unlocked.
            LoadLevels();

            MessageBox.Show("You received 100 XP.");
            // This disables the button immediately rather than on the next tick.
            UpdateDailyTimer();
        }

        private void UpdateDailyTimer()
        {
            var now = DateTime.Now;
            if (now >= _data.NextClaimAvailable)
            {
                ClaimDailyXPButton.IsEnabled = true;
                DailyMissionTimerText.Text = "Daily claim ready.";
            }
            else
            {
                ClaimDailyXPButton.IsEnabled = false;
                // Example: 5,400 seconds left shows "Next claim in 01:30:00".
                var span = _data.NextClaimAvailable - now;
                DailyMissionTimerText.Text =
                    "Next claim in " +
                    span.Hours.ToString("D2") + ":" +
                    span.Minutes.ToString("D2") + ":" +
                    span.Seconds.ToString("D2");
            }
        }
    }

    public class PlayerInfo
    {
        public string Id { get; set; }
        public string Username { get; set; }
    }
}
