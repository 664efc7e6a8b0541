namespace FD2Configuration;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using FDUtils;
using System.Security.Cryptography;
using Avalonia.Media.Imaging;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Resources;
using System.Text.Json;
using System.Text.Json.Serialization;

public partial class MainWindow : Window
{}
