/*
 * Fills the shop page with one card per entry of a fixed item array, built entirely in
 * code-behind. Each card is appended to ShopItemsPanel, which comes from the page markup, so
 * InitializeComponent has to run before LoadShopItems. Each card is a Border holding a stack of
 * image, flickering name, price and a buy button. Hover handlers grow the card and lighten the
 * button, and the click handler opens that item's link through the shell.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace BattlepassApp.Pages
{
    public partial class ShopPage : Page
    {
        public ShopPage()
        {
            InitializeComponent();
            LoadShopItems();
        }

        private void LoadShopItems()
        {
            // Beispiel Items
            var items = new (string Name, string Price, string Link, string Image)[]
            {
                ("Starter Kit", "$5", "https://ko-fi.com/deinlink1", "Images/starterkit.png"),
                ("Battlepass", "$10", "https://ko-fi.com/deinlink2", "Images/battlepass.png"),
                ("Ultimate Kit", "$20", "https://ko-fi.com/deinlink3", "Images/ultimatekit.png")
            };

            // Each lambda below captures this iteration's item, scale and buyButton, so every card
            // animates only itself and opens its own link.
            foreach (var item in items)
            {
                // A centre origin makes the hover scale grow the card evenly around its middle
                // instead of from the top-left corner.
                Border card = new Border
                {
                    Background = new SolidColorBrush(Color.FromRgb(26, 26, 26)),
                    Width = 180,
                    Height = 260,
                    Margin = new System.Windows.Thickness(10),
                    CornerRadius = new System.Windows.CornerRadius(8),
                    RenderTransformOrigin = new System.Windows.Point(0.5, 0.5)
                };

                ScaleTransform scale = new ScaleTransform(1, 1);
                // A render transform does not change layout, so a scaled card overlaps its
                // neighbours instead of pushing them aside.
                card.RenderTransform = scale;

                card.MouseEnter += (s, e) =>
                {
                    // Only a target is given, so the animation starts from the current scale.
                    // Leaving mid-growth shrinks the card smoothly from wherever it was, and each
                    // new BeginAnimation replaces the running one. Sharing one animation for X and
                    // Y keeps the scale uniform.
                    DoubleAnimation anim = new DoubleAnimation(1.05, TimeSpan.FromMilliseconds(200));
                    scale.BeginAnimation(ScaleTransform.ScaleXProperty, anim);
                    scale.BeginAnimation(ScaleTransform.ScaleYProperty, anim);
                };
                card.MouseLeave += (s, e) =>
                {
                    DoubleAnimation anim = new DoubleAnimation(1, TimeSpan.FromMilliseconds(200));
                    scale.BeginAnimation(ScaleTransform.ScaleXProperty, anim);
                    scale.BeginAnimation(ScaleTransform.ScaleYProperty, anim);
                };

                StackPanel panel = new StackPanel();

                Image img = new Image
                {
                    Source = new BitmapImage(new Uri(item.Image, UriKind.Relative)),
                    Height = 120,
                    Margin = new System.Windows.Thickness(0, 10, 0, 0)
                };

                TextBlock name = new TextBlock
                {
                    Text = item.Name,
                    Foreground = Brushes.White,
                    FontSize = 16,
                    Margin = new System.Windows.Thickness(5, 10, 5, 0),
                    TextAlignment = System.Windows.TextAlignment.Center
                };

                // Text-Flackern
                ColorAnimation flickerAnim = new ColorAnimation
                {
                    From = Colors.White,
                    To = Colors.Orange,
                    Duration = TimeSpan.FromSeconds(1),
                    AutoReverse = true,
                    RepeatBehavior = RepeatBehavior.Forever
                };
                // The shared Brushes.White brush is frozen and cannot be animated, so the name
                // gets its own brush before the flicker starts. The flicker loops forever, going
                // from white to orange and back every two seconds.
                name.Foreground = new SolidColorBrush(Colors.White);
                ((SolidColorBrush)name.Foreground).BeginAnimation(SolidColorBrush.ColorProperty, flickerAnim);

                TextBlock price = new TextBlock
                {
                    Text = item.Price,
                    Foreground = Brushes.LightGreen,
                    FontSize = 14,
                    Margin = new System.Windows.Thickness(5, 0, 5, 10),
                    TextAlignment = System.Windows.TextAlignment.Center
                };

                // A fresh brush instead of a shared one lets the hover handlers animate
                // Background.
                Button buyButton = new Button
                {
                    Content = "Buy",
                    Background = new SolidColorBrush(Color.FromRgb(255, 102, 0)),
                    Foreground = Brushes.White,
                    Margin = new System.Windows.Thickness(5),
                    Cursor = System.Windows.Input.Cursors.Hand
                };
                buyButton.Click += (s, e) =>
                {
                    // UseShellExecute hands the link to the system's default handler, since a web
                    // address cannot be started as an executable.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(item.Link) { UseShellExecute = true });
                };
                buyButton.MouseEnter += (s, e) =>
                {
                    // Animates to a lighter orange; MouseLeave animates back to the starting
                    // 255,102,0 shade.
                    ColorAnimation a = new ColorAnimation(Color.FromRgb(255, 153, 51), TimeSpan.FromMilliseconds(200));
                    ((SolidColorBrush)buyButton.Background).BeginAnimation(SolidColorBrush.ColorProperty, a);
                };
                buyButton.MouseLeave += (s, e) =>
                {
                    ColorAnimation a = new ColorAnimation(Color.FromRgb(255, 102, 0), TimeSpan.FromMilliseconds(200));
                    ((SolidColorBrush)buyButton.Background).BeginAnimation(SolidColorBrush.ColorProperty, a);
                };

                panel.Children.Add(img);
                panel.Children.Add(name);
                panel.Children.Add(price);
                panel.Children.Add(buyButton);

                card.Child = panel;
                ShopItemsPanel.Children.Add(card);
            }
        }
    }
}
