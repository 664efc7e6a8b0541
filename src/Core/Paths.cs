/*
 * Picks a machine-wide data folder for the current operating system and builds the config file
 * path from it. EnsureDataRoot creates that folder when it does not exist.
 */
using System;
using System.IO;

namespace FD2Configuration.Core;

public static class Paths
{
    public static string DataRoot
    {
        get
        {
            if (OperatingSystem.IsWindows())
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FuelDirect2");
            }
            if (OperatingSystem.IsMacOS())
            {
                return Path.Combine("/Library/Application Support", "FuelDirect2");
            }
            // Every operating system other than Windows or macOS, Linux included, falls through to
            // this path.
            return Path.Combine("/var/lib", "FuelDirect2");
        }
    }

    public static string ConfigFile => Path.Combine(DataRoot, "config.xml");

    public static void EnsureDataRoot()
    {
        if (!Directory.Exists(DataRoot))
        {
            Directory.CreateDirectory(DataRoot);
        }
    }
}
