/*
 * Holds the program version as three integers and formats them, so 07 renders as "v26.7.2".
 */
namespace FD2Configuration.Core;

public static class AppVersion
{
    public static int Major { get; private set; } = 26;
    public static int Minor { get; private set; } = 07;
    public static int Patch { get; private set; } = 2;

    public static string Current => $"v{Major}.{Minor}.{Patch}";
}
