/*
 * Builds an in-memory table of dispenser settings, with seven text columns and eight boolean
 * columns, and runs a Windows Forms message loop showing a FuelingPositions form built from that
 * table and the number 2.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace FD2Configuration
{
    /// <summary>
    /// Opens the legacy fueling-positions dialog for two dispenser rows, two positions each.
    /// </summary>
    public static class Example
    {
        /// <summary>
        /// Windows Forms needs its UI thread in a single-threaded apartment for dialogs, the
        /// clipboard and drag and drop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var table = new DataTable();
            foreach (var name in new[] { "PROTOCOL", "VolumeDP", "DollarDP", "PPUDP", "NUMOFDISPLAYS", "MODEL", "DIGITMODE" })
            {
                table.Columns.Add(name, typeof(string));
            }
            foreach (var name in new[] { "SFC", "PPUX10", "HOSETEST", "DIGITDOLLAR7", "SINGLEHOSE", "BCD", "MOP", "WVDECIMALS" })
            {
                table.Columns.Add(name, typeof(bool));
            }

            // Rows.Add fills columns in the order they were added, so each row gives the seven
            // strings and then the eight booleans; a value out of place may fail conversion to its
            // column's type.
            table.Rows.Add("BENNETT", "3", "2", "3", "2", "2B", "", false, false, false, false, false, false, false, false);
            table.Rows.Add("GILBARCO", "3", "2", "3", "1", "", "6", true, false, true, false, false, false, false, false);

            Application.Run(new FuelingPositions(table, 2));
        }
    }
}
