using Avalonia.Controls;

namespace FD2Configuration
{
    public partial class MainWindow : Window
    {
    }
}
