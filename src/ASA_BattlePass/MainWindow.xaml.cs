/*
 * Hosts a frame that shows the home page at startup and swaps to the home, battlepass or shop page
 * when its buttons are clicked, creating a new page each time.
 */
using System.Windows;
using BattlepassApp.Pages;

namespace ASA_BattlePass;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // The frame is used only after InitializeComponent, because WPF sets named XAML elements
        // like MainFrame there.
        MainFrame.Navigate(new HomePage());
    }

    private void HomeButton_Click(object sender, RoutedEventArgs e) => MainFrame.Navigate(new HomePage());

    private void BattlepassButton_Click(object sender, RoutedEventArgs e) => MainFrame.Navigate(new BattlepassPage());

    private void ShopButton_Click(object sender, RoutedEventArgs e) => MainFrame.Navigate(new ShopPage());
}
