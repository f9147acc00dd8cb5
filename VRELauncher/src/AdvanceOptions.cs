/*
 * Keeps the CPU, compiler and linker strings of three toolchains in one 3×3 table and lets the
 * user edit one row at a time through three text boxes. A caller sets the nine properties and
 * SelectIndex, calls Init, and reads the properties back once the dialog closes with OK. The text
 * boxes always belong to the row at _selectindex. Switching toolchains writes the boxes into the
 * old row before loading the new one, and OK writes the shown row the same way.
 */
using System;
using System.Windows.Forms;

namespace VRELauncher
{
    /// <summary>
    /// The CPU, compiler and linker strings of the three toolchains, shown one toolchain at a time:
    /// ADS1.2, RVCT3.1 or GCC, as SelectIndex chooses. OK keeps the edits, Cancel drops them.
    /// </summary>
    public class AdvanceOptions : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxToolchain;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCpu;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCompiler;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtLinker;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>One row a toolchain (ADS, RVCT, GCC): its CPU, compiler and linker strings.</summary>
        private string[,] _settings = new string[3, 3];
        /// <summary>
        /// Row of _settings that the boxes show; Init clamps it into 0..2 before it is used as an
        /// index.
        /// </summary>
        private int _selectindex;

        public AdvanceOptions()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cbxToolchain = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCpu = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtCompiler = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtLinker = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 22);
            this.label1.Name = "label1";
            this.label1.Text = "ARM Compiler:";
            // 
            // cbxToolchain
            // 
            this.cbxToolchain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxToolchain.Items.AddRange(new object[] {
            "ADS1.2",
            "RVCT3.1",
            "GCC"});
            this.cbxToolchain.Location = new System.Drawing.Point(111, 19);
            this.cbxToolchain.Name = "cbxToolchain";
            this.cbxToolchain.Size = new System.Drawing.Size(189, 21);
            this.cbxToolchain.TabIndex = 0;
            this.cbxToolchain.SelectedIndexChanged += new System.EventHandler(this.cbxToolchain_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 60);
            this.label2.Name = "label2";
            this.label2.Text = "CPU:";
            // 
            // txtCpu
            // 
            this.txtCpu.Location = new System.Drawing.Point(111, 57);
            this.txtCpu.Name = "txtCpu";
            this.txtCpu.Size = new System.Drawing.Size(270, 20);
            this.txtCpu.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 96);
            this.label3.Name = "label3";
            this.label3.Text = "Compiler:";
            // 
            // txtCompiler
            // 
            this.txtCompiler.Location = new System.Drawing.Point(111, 93);
            this.txtCompiler.Name = "txtCompiler";
            this.txtCompiler.Size = new System.Drawing.Size(270, 20);
            this.txtCompiler.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 132);
            this.label4.Name = "label4";
            this.label4.Text = "Linker:";
            // 
            // txtLinker
            // 
            this.txtLinker.Location = new System.Drawing.Point(111, 129);
            this.txtLinker.Name = "txtLinker";
            this.txtLinker.Size = new System.Drawing.Size(270, 20);
            this.txtLinker.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(225, 172);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(306, 172);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            // 
            // AdvanceOptions
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(403, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxToolchain);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtCpu);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtCompiler);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtLinker);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvanceOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Advance Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Rows must follow the order of the combo box items (ADS1.2, RVCT3.1, GCC), and columns
        /// the order ShowToolchain and KeepEdits use.
        /// </summary>
        public string AdsCpu { get { return _settings[0, 0]; } set { _settings[0, 0] = value; } }
        public string AdsCompiler { get { return _settings[0, 1]; } set { _settings[0, 1] = value; } }
        public string AdsLinker { get { return _settings[0, 2]; } set { _settings[0, 2] = value; } }
        public string RvctCpu { get { return _settings[1, 0]; } set { _settings[1, 0] = value; } }
        public string RvctCompiler { get { return _settings[1, 1]; } set { _settings[1, 1] = value; } }
        public string RvctLinker { get { return _settings[1, 2]; } set { _settings[1, 2] = value; } }
        public string GCCCpu { get { return _settings[2, 0]; } set { _settings[2, 0] = value; } }
        public string GCCCompiler { get { return _settings[2, 1]; } set { _settings[2, 1] = value; } }
        public string GCCLinker { get { return _settings[2, 2]; } set { _settings[2, 2] = value; } }

        /// <summary>The toolchain shown: 0 ADS1.2, 1 RVCT3.1, 2 GCC.</summary>
        public int SelectIndex { get { return _selectindex; } set { _selectindex = value; } }

        /// <summary>Shows the strings of the toolchain that SelectIndex chooses; call it once they are set.</summary>
        public void Init()
        {
            // Clamps an out-of-range value to a valid row, e.g. 5 becomes 2 and -1 becomes 0.
            _selectindex = Math.Max(0, Math.Min(2, _selectindex));
            // This raises SelectedIndexChanged, but the index already matches, so the handler
            // returns without writing the still-empty boxes over the row.
            cbxToolchain.SelectedIndex = _selectindex;
            ShowToolchain();
        }

        private void ShowToolchain()
        {
            txtCpu.Text = _settings[_selectindex, 0];
            txtCompiler.Text = _settings[_selectindex, 1];
            txtLinker.Text = _settings[_selectindex, 2];
        }

        private void KeepEdits()
        {
            // Writes into the row still named by _selectindex, so it must run before the index
            // moves.
            _settings[_selectindex, 0] = txtCpu.Text;
            _settings[_selectindex, 1] = txtCompiler.Text;
            _settings[_selectindex, 2] = txtLinker.Text;
        }

        private void cbxToolchain_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxToolchain.SelectedIndex == _selectindex)
            {
                return;
            }
            // Order matters: save to the old row, then move the index, then load. Moving the index
            // first would store the old row's text in the new row.
            KeepEdits();
            _selectindex = cbxToolchain.SelectedIndex;
            ShowToolchain();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The shown row is only saved by a switch, so it is written back here before the
            // result is set.
            KeepEdits();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
