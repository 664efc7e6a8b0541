/*
 * Tests for the WinForms FuelingPositions dialog, which is built from a DataTable of dispenser
 * channels and a count of positions per channel. Its grid is expected to hold one row per position
 * for each channel with a mapped protocol, numbered in DispNo across all channels. Each row's
 * MODEL is taken from its channel and cleared when the protocol's model list lacks it. Option
 * columns are shown or hidden according to the protocols present in the table.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FD2Configuration.Tests
{
    public class FuelingPositionsTests
    {
        [Fact]
        public void Grid_has_a_numbered_row_per_position_with_the_model_from_its_protocol_list()
        {
            // Two channels with two positions each give rows 1 through 4, and each row copies its
            // own channel's model.
            var table = Table(new[] { "BENNETT", "2B" }, new[] { "KRAUS", "MTI" });

            using (var form = new FuelingPositions(table, 2))
            {
                var rows = Rows(form);
                Assert.Equal(new object[] { 1, 2, 3, 4 }, rows.Select(r => r.Cells["DispNo"].Value));
                Assert.Equal(new object[] { "2B", "2B", "MTI", "MTI" }, rows.Select(r => r.Cells["MODEL"].Value));
            }
        }

        [Fact]
        public void Unmapped_protocols_add_no_row_and_unknown_models_are_cleared()
        {
            // The TOKICO channel adds no row, so numbering runs 1 and 2 across BENNETT and
            // TOKHEIM. Model 999 is not in TOKHEIM's list, so its MODEL cell is null.
            var table = Table(new[] { "BENNETT", "1B" }, new[] { "TOKICO", "1B" }, new[] { "TOKHEIM", "999" });

            using (var form = new FuelingPositions(table, 1))
            {
                var rows = Rows(form);
                Assert.Equal(new object[] { 1, 2 }, rows.Select(r => r.Cells["DispNo"].Value));
                Assert.Equal(new object[] { "BENNETT", "TOKHEIM" }, rows.Select(r => r.Cells["PROTOCOL"].Value));
                Assert.Null(rows[1].Cells["MODEL"].Value);
            }
        }

        [Fact]
        public void Option_columns_show_for_every_protocol_in_the_table()
        {
            // With GILBARCO and WAYNE in the table, SFC and BCD are shown while MODEL stays
            // hidden.
            var table = Table(new[] { "GILBARCO", "" }, new[] { "WAYNE", "" });

            using (var form = new FuelingPositions(table, 1))
            {
                var columns = form.Controls.OfType<DataGridView>().Single().Columns;
                Assert.True(columns["SFC"].Visible);
                Assert.True(columns["BCD"].Visible);
                Assert.False(columns["MODEL"].Visible);
            }
        }

        private static DataGridViewRow[] Rows(Form form) =>
            form.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().ToArray();

        /// <summary>
        /// A table with every column the dialog reads; each row gives its protocol and model.
        /// </summary>
        private static DataTable Table(params string[][] rows)
        {
            var table = new DataTable();
            foreach (var name in new[] { "PROTOCOL", "MODEL", "VolumeDP", "DollarDP", "PPUDP", "NUMOFDISPLAYS", "DIGITMODE", "SFC", "PPUX10", "HOSETEST", "DIGITDOLLAR7", "SINGLEHOSE", "BCD", "MOP", "WVDECIMALS" })
            {
                table.Columns.Add(name);
            }
            foreach (var row in rows)
            {
                // Rows.Add fills columns in order, so only PROTOCOL through NUMOFDISPLAYS get
                // values: VolumeDP 3, DollarDP 2, PPUDP 3 and NUMOFDISPLAYS 1. The rest stay
                // DBNull.
                table.Rows.Add(row[0], row[1], "3", "2", "3", "1");
            }
            return table;
        }
    }
}
