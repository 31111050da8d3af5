using System.Windows;

namespace ASA_BattlePass;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
