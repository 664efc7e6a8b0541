/*
 * Shows fueling position settings from a DataTable in an editable Windows Forms grid. The
 * constructor builds the controls, then fills the grid: each non-deleted table row whose PROTOCOL
 * is one of six known keys is added fp times, with sequential dispenser numbers. An option column
 * is made visible only when some row's protocol uses it, and protocol-specific cells are filled
 * from the table for matching protocols and blanked or set false otherwise. Save writes four cell
 * values per grid row to the console, shows a message and closes the form; the table itself is not
 * written to.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FD2Configuration {
    public class FuelingPositions : Form {
        private System.ComponentModel.IContainer components = null;
        private DataGridView FuelingPositionsGridView;
        private Button btnSave;

        /// <summary>
        /// InitializeComponent must run first because PopulateDataGridView uses
        /// FuelingPositionsGridView, which is null until then; fp is how many grid rows each table
        /// row produces.
        /// </summary>
        public FuelingPositions(DataTable currentData, int fp) {
            InitializeComponent();
            PopulateDataGridView(currentData, fp); // Pass the data to the grid view
        }

        private void PopulateDataGridView(DataTable currentData, int fp) {
            // Clear existing columns in the DataGridView
            FuelingPositionsGridView.Columns.Clear();

            // Define columns: text boxes, a ComboBox for MODEL and check boxes for the protocol options
            var dispNoColumn = new DataGridViewTextBoxColumn { Name = "DispNo", HeaderText = "Dispenser Number" };
            var protocolColumn = new DataGridViewTextBoxColumn() { Name = "PROTOCOL", HeaderText = "Protocol"};
            var volumeColumn = new DataGridViewTextBoxColumn() { Name = "VolumeDP", HeaderText = "Volume DP" };
            var dollarColumn = new DataGridViewTextBoxColumn() { Name = "DollarDP", HeaderText = "Dollar DP" };
            var ppuColumn = new DataGridViewTextBoxColumn() { Name = "PPUDP", HeaderText = "PPU DP" };
            // Every column from here on starts hidden and is switched on inside the row loop only
            // when a matching protocol appears.
            var numberOfDispColumn = new DataGridViewTextBoxColumn { Name = "NUMOFDISPLAYS", HeaderText = "NUM OF DISPLAYS", Visible = false };
            // Items are not set on the column; each cell gets its own DataSource after its row is
            // added, because the model list depends on that row's protocol.
            var modelColumn = new DataGridViewComboBoxColumn { Name = "MODEL", HeaderText = "Model", FlatStyle = FlatStyle.Flat, Visible = false };
            var digitModeColumn = new DataGridViewTextBoxColumn { Name = "DIGITMODE", HeaderText = "DIGITMODE", Visible = false };
            // TrueValue and FalseValue are booleans so these cells hold true or false, which
            // matches the false placeholders written for rows of other protocols.
            var sfcColumn = new DataGridViewCheckBoxColumn { Name = "SFC", HeaderText = "SFC", Visible = false, TrueValue = true, FalseValue = false };
            var ppux10Column = new DataGridViewCheckBoxColumn { Name = "PPUX10", HeaderText = "PPU x10", Visible = false, TrueValue = true, FalseValue = false };
            var hoseTestColumn = new DataGridViewCheckBoxColumn { Name = "HOSETEST", HeaderText = "Hose Test", Visible = false, TrueValue = true, FalseValue = false };
            var digitDollar7Column = new DataGridViewCheckBoxColumn { Name = "DIGITDOLLAR7", HeaderText = "7 Digit Auth", Visible = false, TrueValue = true, FalseValue = false };
            var singleHoseColumn = new DataGridViewCheckBoxColumn { Name = "SINGLEHOSE", HeaderText = "SINGLEHOSE", Visible = false, TrueValue = true, FalseValue = false };
            var bcdColumn = new DataGridViewCheckBoxColumn { Name = "BCD", HeaderText = "BCD", Visible = false, TrueValue = true, FalseValue = false };
            var mopColumn = new DataGridViewCheckBoxColumn { Name = "MOP", HeaderText = "MOP Buttons", Visible = false, TrueValue = true, FalseValue = false }; // Add MOP checkbox column
            var wvDecimalColumn = new DataGridViewCheckBoxColumn { Name = "WVDECIMALS", HeaderText = "Validate Decimals", Visible = false, TrueValue = true, FalseValue = false };

            // Add the columns to the DataGridView
            FuelingPositionsGridView.Columns.AddRange(new DataGridViewColumn[] { dispNoColumn, protocolColumn, volumeColumn, dollarColumn, ppuColumn, numberOfDispColumn, modelColumn, digitModeColumn, sfcColumn, ppux10Column, hoseTestColumn, digitDollar7Column, singleHoseColumn, bcdColumn, mopColumn, wvDecimalColumn });

            // Protocol-to-model map
            var modelMap = new Dictionary<string, List<string>> {
                { "BENNETT", new List<string> { "1B", "1SPD", "6000", "2B", "3MPD", "8000" } },
                { "BENNETT485", new List<string> { "1B", "1SPD", "6000", "2B", "3MPD", "8000" } },
                { "GILBARCO", new List<string>() }, // Empty list indicates no models
                { "WAYNE", new List<string>() }, // No MODEL dropdown
                { "KRAUS", new List<string> { "KRAUS", "MTI" } },
                { "TOKHEIM", new List<string> { "162", "262", "MMD", "TCS", "TCSBLENDER", "TCSVARIABLE" } }
            };

            // Populate rows from the data table
            int index = 1;
            // Each table row is repeated fp times. For example, 2 table rows and fp = 3 give 6
            // grid rows numbered 1 to 6, the first three copies of the first table row; fp of 0 or
            // less adds nothing.
            foreach (DataRow row in currentData.Rows) {
                for (int i = 0; i < fp; i++) { // Iterate based on `fp`
                    // Reading fields of a deleted DataRow throws, so deleted rows must be skipped
                    // before PROTOCOL is read.
                    if (row.RowState == DataRowState.Deleted) continue;

                    // A DBNull protocol gives an empty string, so such rows fail the check below
                    // and are skipped without using up a dispenser number.
                    var protocol = row["PROTOCOL"]?.ToString();

                    // Matching is exact and case-sensitive, so a protocol of "Wayne" is not found
                    // and its row is left out of the grid.
                    if (!string.IsNullOrEmpty(protocol) && modelMap.ContainsKey(protocol)) {
                        var models = modelMap[protocol];
                        bool isGilbarco = protocol == "GILBARCO";
                        // Visibility belongs to the whole column, so a column shows once any row's
                        // protocol needs it.
                        FuelingPositionsGridView.Columns["DIGITMODE"].Visible |= isGilbarco;
                        FuelingPositionsGridView.Columns["SFC"].Visible |= isGilbarco;
                        FuelingPositionsGridView.Columns["PPUX10"].Visible |= isGilbarco;
                        FuelingPositionsGridView.Columns["HOSETEST"].Visible |= isGilbarco;
                        bool isWAYNE = protocol == "WAYNE";
                        FuelingPositionsGridView.Columns["DIGITDOLLAR7"].Visible |= isWAYNE;
                        FuelingPositionsGridView.Columns["SINGLEHOSE"].Visible |= isWAYNE;
                        FuelingPositionsGridView.Columns["BCD"].Visible |= isWAYNE;
                        FuelingPositionsGridView.Columns["MOP"].Visible |= isWAYNE;
                        FuelingPositionsGridView.Columns["WVDECIMALS"].Visible |= isWAYNE;
                        // Shown for BENNETT, BENNETT485, KRAUS and TOKHEIM rows, the only keys
                        // with a non-empty model list.
                        FuelingPositionsGridView.Columns["MODEL"].Visible |= models.Count > 0;
                        FuelingPositionsGridView.Columns["NUMOFDISPLAYS"].Visible |= protocol == "BENNETT" || protocol == "BENNETT485";
                        // Values are passed in column order, and index++ hands out the current
                        // number before moving on. Cells for options the row's protocol does not
                        // use get null or false instead of the table's values.
                        int rowIndex = FuelingPositionsGridView.Rows.Add(index++, // Disp No
                            protocol,                      // Protocol
                            row["VolumeDP"],               // Volume DP
                            row["DollarDP"],               // Dollar DP
                            row["PPUDP"],                  // PPU DP
                            row["NUMOFDISPLAYS"],          // Number of Displays
                            models.Count > 0 ? row["MODEL"] : null, // Model
                            isGilbarco ? row["DIGITMODE"] : null,  // Digit Mode
                            isGilbarco ? row["SFC"] : false,       // SFC
                            isGilbarco ? row["PPUX10"] : false,    // PPU x 10
                            isGilbarco ? row["HOSETEST"] : false,  // Hose Test
                            isWAYNE ? row["DIGITDOLLAR7"] : false,  // 7 Digit Auth
                            isWAYNE ? row["SINGLEHOSE"] : false,   // Single Hose
                            isWAYNE ? row["BCD"] : false,          // BCD
                            isWAYNE ? row["MOP"] : false,           // MOP
                            isWAYNE ? row["WVDECIMALS"] : false     // WVDECIMALS
                        );
                        
                        // Populate MODEL ComboBox
                        var modelCell = (DataGridViewComboBoxCell)FuelingPositionsGridView.Rows[rowIndex].Cells["MODEL"];
                        // For GILBARCO and WAYNE rows the list is empty, so the cell offers no
                        // choices.
                        modelCell.DataSource = models;
                        var currentModel = row["MODEL"]?.ToString();
                        // A combo cell value that is not among its items raises a DataError, so a
                        // stored model outside the protocol's list, or a DBNull that becomes an
                        // empty string, leaves the cell null.
                        modelCell.Value = models.Contains(currentModel) ? currentModel : null;
                    }
                }
            }

            FuelingPositionsGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill; // Adjust columns to fill the grid
            FuelingPositionsGridView.AllowUserToAddRows = false; // Prevent adding new rows
            // The handler covers data errors raised from here on, such as when cells are drawn or
            // edited.
            FuelingPositionsGridView.DataError += FuelingPositionsGridView_DataError;
        }

        private void FuelingPositionsGridView_DataError(object sender, DataGridViewDataErrorEventArgs e) {
            // Log the error (for debugging)
            Console.WriteLine($"Data error at Row {e.RowIndex}, Column {e.ColumnIndex}: {e.Exception.Message}");
            // Cancelling stops the grid from showing its default error dialog; the message goes
            // only to the console.
            e.Cancel = true; // Prevent dialog from blocking
        }
        private void btnSave_Click(object sender, EventArgs e) {
            // Iterate through the DataGridView to extract data
            foreach (DataGridViewRow row in FuelingPositionsGridView.Rows) {
                // AllowUserToAddRows is false, so the grid has no new-row placeholder and every
                // row is printed.
                if (!row.IsNewRow) {
                    // Only dispenser number and the three DP values are printed; protocol, model
                    // and the option check boxes are not read.
                    Console.WriteLine($"DispNo: {row.Cells["DispNo"].Value}, VolumeDP: {row.Cells["VolumeDP"].Value}, " +
                                      $"DollarDP: {row.Cells["DollarDP"].Value}, PPU DP: {row.Cells["PPUDP"].Value}");
                }
            }

            // The message and Close run after the loop with no condition, whatever the cells
            // contain.
            MessageBox.Show("Pump settings saved successfully.");
            Close(); // Close the form after saving
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ControlBox is set false below, so the form shows no close button in its title bar;
        /// btnSave_Click is what closes it.
        /// </summary>
        private void InitializeComponent() {
            FuelingPositionsGridView = new System.Windows.Forms.DataGridView();
            btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(FuelingPositionsGridView)).BeginInit();
            SuspendLayout();
            // 
            // FuelingPositionsGridView
            // 
            FuelingPositionsGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            FuelingPositionsGridView.Location = new System.Drawing.Point(12, 12);
            FuelingPositionsGridView.Name = "FuelingPositionsGridView";
            FuelingPositionsGridView.Size = new System.Drawing.Size(776, 379);
            FuelingPositionsGridView.TabIndex = 0;
            FuelingPositionsGridView.CellContentClick += new DataGridViewCellEventHandler(FuelingPositionsGridView_CellContentClick);
            // 
            // btnSave
            // 
            btnSave.Location = new System.Drawing.Point(713, 415);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 1;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // FuelingPositions
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            ControlBox = false;
            Controls.Add(btnSave);
            Controls.Add(FuelingPositionsGridView);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FuelingPositions";
            Text = "FuelingPositions";
            ((System.ComponentModel.ISupportInitialize)(FuelingPositionsGridView)).EndInit();
            ResumeLayout(false);
        }

        private void FuelingPositionsGridView_CellContentClick(object sender, DataGridViewCellEventArgs e) {

        }
    }
}
