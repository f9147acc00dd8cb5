/*
 * Edits one project's ARM build settings in a three-tab dialog: compiler choice, include and
 * library directory lists, and output path. The constructor reads the project type and the venus
 * value from the project config XML. It loads toolchain strings from the system INI according to
 * that type, overlays values from optioncfg.xml, and then builds each tab from the resulting
 * fields. Edits go straight into private fields and two ArrayLists, and the visible path list
 * mirrors them index for index. The OK buttons copy checkbox state and store the compiler choice
 * in the registry before closing, and every close writes the fields back to optioncfg.xml for
 * callers to read through the properties.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using DllPackage;

namespace VRELauncher
{
    /// <summary>
    /// Options dialog for one project. The compiler, makefile and directory choices live in the
    /// registry, the defaults come from the system INI, and optioncfg.xml beside the project config
    /// is rewritten when the form closes.
    /// </summary>
    public class Options : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Include directories in display order, shared with pathList whenever the include view is
        /// shown. Entries are folder picks, typed text or values from optioncfg.xml. When saving,
        /// entries containing a colon are rewritten relative to the project config.
        /// </summary>
        private System.Collections.ArrayList _includePath;
        /// <summary>
        /// Library directories, kept index-aligned with pathList while the library view is shown
        /// and saved as librarypath entries on close.
        /// </summary>
        private System.Collections.ArrayList _libPath;
        private System.Windows.Forms.TabControl tbCtlOptions;
        private System.Windows.Forms.TabPage buildPage;
        private System.Windows.Forms.TabPage dirPage;
        private System.Windows.Forms.TabPage outputPage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnAdvance;
        private System.Windows.Forms.ComboBox cbxCompiler;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// 0 is ADS1.2, 1 is RVCT3.1 and 2 is GCC, matching the registry value "compiler".
        /// </summary>
        private int _compilerType;
        private System.Windows.Forms.CheckBox checkExport;
        /// <summary>
        /// Loaded from the registry value makefile in Init and written back by SaveExportMake.
        /// checkExport starts hidden, so in this layout the value normally comes only from the
        /// registry.
        /// </summary>
        private bool _exportMakefile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.ImageList OptionimageList;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ComboBox cbxInclude;
        private System.Windows.Forms.ListBox pathList;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// The toolchain strings start as INI defaults, can be replaced by optioncfg.xml and by the
        /// Advance dialog, and are written back on close. The fields with tcc in their name hold
        /// the thumb-mode variants that the compiler getters return when thumb mode is on.
        /// </summary>
        private string _adscpu;
        private string _adscompiler;
        private string _adstcccompiler;
        private string _outputpath;
        private string _adslinker;
        private string _rvctcpu;
        private string _rvctcompiler;
        private string _rvcttcccompiler;
        private string _rvctlinker;
        private string _gcccpu;
        private string _gcccompiler;
        private string _gcctcccompiler;
        /// <summary>
        /// Thumb mode flag. It is loaded from thumbenbale in optioncfg.xml and changed only when
        /// SaveCompilerSetting copies checkThumbC, so the checkbox alone does not change it.
        /// </summary>
        private bool _bthumbcommd;
        private string _gcclinker;
        /// <summary>
        /// Path of the project config XML. The type, mreversion and venus elements are read from
        /// it, and its folder is where optioncfg.xml lives and where typed relative paths are
        /// resolved.
        /// </summary>
        private string _projConfig;
        /// <summary>
        /// Built once in the constructor from the project config folder. It is read by InitParser
        /// and rewritten by Options_FormClosing.
        /// </summary>
        private string _optionConfig;
        /// <summary>
        /// INI file passed to IniOperate.GetIniValue for the MakePara and PATH defaults.
        /// </summary>
        private string _sysIni;
        /// <summary>
        /// Passed to and from AdvanceOptions and saved as "select"; its meaning is defined by that
        /// dialog.
        /// </summary>
        private int _selectindex;                 
        private System.Windows.Forms.Button ButtonOutPath;
        private System.Windows.Forms.TextBox TextOutputPath;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbVXP;
        private System.Windows.Forms.RadioButton rbLib;
        private System.Windows.Forms.RadioButton rbVSO;
        private System.Windows.Forms.RadioButton rbVSM;
        /// <summary>
        /// VPI flag. It is set from the venus element by GetVenusType and overwritten from bVPIChek
        /// when an OK button saves.
        /// </summary>
        private bool _bstyleVPI;
		private TargetVPIType _vpistyle;
        /// <summary>
        /// Filled from the mreversion element of optioncfg.xml.
        /// </summary>
        private int _version;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox bVPIChek;
        private System.Windows.Forms.CheckBox checkThumbC;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.TextBox textOneItem;
        private System.Windows.Forms.HelpProvider OptionsHelp;

        /// <summary>
        /// Disposes the designer container, which owns OptionimageList, and then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Designer layout. Each of the three tabs carries its own OK and Cancel pair, wired to
        /// handlers that either save and close or only close. AcceptButton and CancelButton point
        /// at the build tab's pair, so Enter and Escape use those handlers from any tab.
        /// cbxCompiler and cbxInclude are drop-down lists, so only the listed items can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.tbCtlOptions = new System.Windows.Forms.TabControl();
            this.buildPage = new System.Windows.Forms.TabPage();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.checkExport = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkThumbC = new System.Windows.Forms.CheckBox();
            this.btnAdvance = new System.Windows.Forms.Button();
            this.cbxCompiler = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dirPage = new System.Windows.Forms.TabPage();
            this.textOneItem = new System.Windows.Forms.TextBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.pathList = new System.Windows.Forms.ListBox();
            this.btnDown = new System.Windows.Forms.Button();
            this.OptionimageList = new System.Windows.Forms.ImageList(this.components);
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.cbxInclude = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.outputPage = new System.Windows.Forms.TabPage();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.bVPIChek = new System.Windows.Forms.CheckBox();
            this.ButtonOutPath = new System.Windows.Forms.Button();
            this.TextOutputPath = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbLib = new System.Windows.Forms.RadioButton();
            this.rbVSO = new System.Windows.Forms.RadioButton();
            this.rbVSM = new System.Windows.Forms.RadioButton();
            this.rbVXP = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.OptionsHelp = new System.Windows.Forms.HelpProvider();
            this.tbCtlOptions.SuspendLayout();
            this.buildPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.dirPage.SuspendLayout();
            this.outputPage.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbCtlOptions
            // 
            this.tbCtlOptions.Controls.Add(this.buildPage);
            this.tbCtlOptions.Controls.Add(this.dirPage);
            this.tbCtlOptions.Controls.Add(this.outputPage);
            this.tbCtlOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbCtlOptions.Location = new System.Drawing.Point(0, 0);
            this.tbCtlOptions.Name = "tbCtlOptions";
            this.tbCtlOptions.SelectedIndex = 0;
            this.tbCtlOptions.Size = new System.Drawing.Size(403, 410);
            this.tbCtlOptions.TabIndex = 0;
            this.tbCtlOptions.SelectedIndexChanged += new System.EventHandler(this.tbCtlOptions_SelectedIndexChanged);
            // 
            // buildPage
            // 
            this.buildPage.Controls.Add(this.btnCancel);
            this.buildPage.Controls.Add(this.btnOK);
            this.buildPage.Controls.Add(this.checkExport);
            this.buildPage.Controls.Add(this.groupBox1);
            this.buildPage.Location = new System.Drawing.Point(4, 22);
            this.buildPage.Name = "buildPage";
            this.buildPage.Padding = new System.Windows.Forms.Padding(3);
            this.buildPage.Size = new System.Drawing.Size(395, 384);
            this.buildPage.TabIndex = 0;
            this.buildPage.Text = "ARM Build";
            this.buildPage.UseVisualStyleBackColor = true;
            this.buildPage.Click += new System.EventHandler(this.buildPage_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(306, 353);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(225, 353);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // checkExport
            // 
            this.checkExport.AutoSize = true;
            this.checkExport.Checked = true;
            this.checkExport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkExport.Location = new System.Drawing.Point(30, 172);
            this.checkExport.Name = "checkExport";
            this.checkExport.Size = new System.Drawing.Size(98, 17);
            this.checkExport.TabIndex = 1;
            this.checkExport.Text = "Export makefile";
            this.checkExport.UseVisualStyleBackColor = true;
            this.checkExport.Visible = false;
            this.checkExport.CheckedChanged += new System.EventHandler(this.checkExport_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkThumbC);
            this.groupBox1.Controls.Add(this.btnAdvance);
            this.groupBox1.Controls.Add(this.cbxCompiler);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(8, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(379, 137);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ARM Build";
            // 
            // checkThumbC
            // 
            this.checkThumbC.AutoSize = true;
            this.checkThumbC.Checked = true;
            this.checkThumbC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkThumbC.Location = new System.Drawing.Point(111, 101);
            this.checkThumbC.Name = "checkThumbC";
            this.checkThumbC.Size = new System.Drawing.Size(109, 17);
            this.checkThumbC.TabIndex = 4;
            this.checkThumbC.Text = "Thumb Command";
            this.checkThumbC.UseVisualStyleBackColor = true;
            this.checkThumbC.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // btnAdvance
            // 
            this.btnAdvance.Location = new System.Drawing.Point(306, 55);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(67, 25);
            this.btnAdvance.TabIndex = 3;
            this.btnAdvance.Text = "Ad&vance";
            this.btnAdvance.UseVisualStyleBackColor = true;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // cbxCompiler
            // 
            this.cbxCompiler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCompiler.FormattingEnabled = true;
            this.OptionsHelp.SetHelpString(this.cbxCompiler, "Select the compiler type");
            this.cbxCompiler.Items.AddRange(new object[] {
            "ADS1.2",
            "RVCT3.1",
            "GCC"});
            this.cbxCompiler.Location = new System.Drawing.Point(111, 58);
            this.cbxCompiler.Name = "cbxCompiler";
            this.OptionsHelp.SetShowHelp(this.cbxCompiler, true);
            this.cbxCompiler.Size = new System.Drawing.Size(189, 21);
            this.cbxCompiler.TabIndex = 2;
            this.cbxCompiler.SelectedIndexChanged += new System.EventHandler(this.cbxCompiler_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "ARM Compiler:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Project specific ARM Compiler:";
            // 
            // dirPage
            // 
            this.dirPage.Controls.Add(this.textOneItem);
            this.dirPage.Controls.Add(this.buttonUpdate);
            this.dirPage.Controls.Add(this.button2);
            this.dirPage.Controls.Add(this.button1);
            this.dirPage.Controls.Add(this.pathList);
            this.dirPage.Controls.Add(this.btnDown);
            this.dirPage.Controls.Add(this.btnUp);
            this.dirPage.Controls.Add(this.btnDelete);
            this.dirPage.Controls.Add(this.btnAdd);
            this.dirPage.Controls.Add(this.cbxInclude);
            this.dirPage.Controls.Add(this.label3);
            this.dirPage.Location = new System.Drawing.Point(4, 22);
            this.dirPage.Name = "dirPage";
            this.dirPage.Padding = new System.Windows.Forms.Padding(3);
            this.dirPage.Size = new System.Drawing.Size(395, 384);
            this.dirPage.TabIndex = 1;
            this.dirPage.Text = "Directory";
            this.dirPage.UseVisualStyleBackColor = true;
            // 
            // textOneItem
            // 
            this.textOneItem.Location = new System.Drawing.Point(20, 229);
            this.textOneItem.Name = "textOneItem";
            this.textOneItem.Size = new System.Drawing.Size(280, 20);
            this.textOneItem.TabIndex = 10;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(306, 226);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(50, 23);
            this.buttonUpdate.TabIndex = 9;
            this.buttonUpdate.Text = "Add";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(306, 353);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 8;
            this.button2.Text = "&Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(225, 353);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "&OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pathList
            // 
            this.pathList.FormattingEnabled = true;
            this.OptionsHelp.SetHelpString(this.pathList, "Show the add file list");
            this.pathList.HorizontalScrollbar = true;
            this.pathList.Location = new System.Drawing.Point(20, 125);
            this.pathList.Name = "pathList";
            this.pathList.ScrollAlwaysVisible = true;
            this.OptionsHelp.SetShowHelp(this.pathList, true);
            this.pathList.Size = new System.Drawing.Size(336, 95);
            this.pathList.TabIndex = 6;
            this.pathList.SelectedIndexChanged += new System.EventHandler(this.pathList_SelectedIndexChanged);
            this.pathList.DoubleClick += new System.EventHandler(this.pathList_DoubleClick);
            // 
            // btnDown
            // 
            this.btnDown.ImageIndex = 3;
            this.btnDown.ImageList = this.OptionimageList;
            this.btnDown.Location = new System.Drawing.Point(334, 94);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(22, 25);
            this.btnDown.TabIndex = 5;
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // OptionimageList
            // 
            this.OptionimageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("OptionimageList.ImageStream")));
            this.OptionimageList.TransparentColor = System.Drawing.Color.Black;
            this.OptionimageList.Images.SetKeyName(0, "add.bmp");
            this.OptionimageList.Images.SetKeyName(1, "delete.bmp");
            this.OptionimageList.Images.SetKeyName(2, "up.bmp");
            this.OptionimageList.Images.SetKeyName(3, "down.bmp");
            // 
            // btnUp
            // 
            this.btnUp.ImageIndex = 2;
            this.btnUp.ImageList = this.OptionimageList;
            this.btnUp.Location = new System.Drawing.Point(306, 94);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(22, 25);
            this.btnUp.TabIndex = 4;
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.ImageIndex = 1;
            this.btnDelete.ImageList = this.OptionimageList;
            this.btnDelete.Location = new System.Drawing.Point(278, 94);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(22, 25);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnAdd.ImageIndex = 0;
            this.btnAdd.ImageList = this.OptionimageList;
            this.btnAdd.Location = new System.Drawing.Point(250, 94);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(22, 25);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // cbxInclude
            // 
            this.cbxInclude.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxInclude.FormattingEnabled = true;
            this.OptionsHelp.SetHelpString(this.cbxInclude, "Select include directory type");
            this.cbxInclude.Items.AddRange(new object[] {
            "Include files",
            "Library files"});
            this.cbxInclude.Location = new System.Drawing.Point(23, 54);
            this.cbxInclude.Name = "cbxInclude";
            this.OptionsHelp.SetShowHelp(this.cbxInclude, true);
            this.cbxInclude.Size = new System.Drawing.Size(200, 21);
            this.cbxInclude.TabIndex = 1;
            this.cbxInclude.SelectedIndexChanged += new System.EventHandler(this.cbxInclude_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Show directory for:";
            // 
            // outputPage
            // 
            this.outputPage.Controls.Add(this.button4);
            this.outputPage.Controls.Add(this.button3);
            this.outputPage.Controls.Add(this.bVPIChek);
            this.outputPage.Controls.Add(this.ButtonOutPath);
            this.outputPage.Controls.Add(this.TextOutputPath);
            this.outputPage.Controls.Add(this.groupBox2);
            this.outputPage.Controls.Add(this.groupBox3);
            this.outputPage.Location = new System.Drawing.Point(4, 22);
            this.outputPage.Name = "outputPage";
            this.outputPage.Size = new System.Drawing.Size(395, 384);
            this.outputPage.TabIndex = 2;
            this.outputPage.Text = "Output";
            this.outputPage.UseVisualStyleBackColor = true;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(295, 344);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 6;
            this.button4.Text = "&Cancel";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(214, 344);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 5;
            this.button3.Text = "&Ok";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // bVPIChek
            // 
            this.bVPIChek.AutoSize = true;
            this.bVPIChek.Location = new System.Drawing.Point(28, 216);
            this.bVPIChek.Name = "bVPIChek";
            this.bVPIChek.Size = new System.Drawing.Size(83, 17);
            this.bVPIChek.TabIndex = 4;
            this.bVPIChek.Text = "Support VPI";
            this.bVPIChek.UseVisualStyleBackColor = true;
            this.bVPIChek.Visible = false;
            this.bVPIChek.CheckedChanged += new System.EventHandler(this.bVPIChek_CheckedChanged);
            // 
            // ButtonOutPath
            // 
            this.ButtonOutPath.Location = new System.Drawing.Point(265, 276);
            this.ButtonOutPath.Name = "ButtonOutPath";
            this.ButtonOutPath.Size = new System.Drawing.Size(64, 23);
            this.ButtonOutPath.TabIndex = 2;
            this.ButtonOutPath.Text = "Browes...";
            this.ButtonOutPath.UseVisualStyleBackColor = true;
            this.ButtonOutPath.Click += new System.EventHandler(this.ButtonOutPath_Click);
            // 
            // TextOutputPath
            // 
            this.TextOutputPath.Location = new System.Drawing.Point(28, 279);
            this.TextOutputPath.Name = "TextOutputPath";
            this.TextOutputPath.Size = new System.Drawing.Size(231, 20);
            this.TextOutputPath.TabIndex = 1;
            this.TextOutputPath.TextChanged += new System.EventHandler(this.TextOutputPath_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbLib);
            this.groupBox2.Controls.Add(this.rbVSO);
            this.groupBox2.Controls.Add(this.rbVSM);
            this.groupBox2.Controls.Add(this.rbVXP);
            this.groupBox2.Location = new System.Drawing.Point(8, 15);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(345, 186);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Output";
            // 
            // rbLib
            // 
            this.rbLib.AutoSize = true;
            this.rbLib.Location = new System.Drawing.Point(20, 138);
            this.rbLib.Name = "rbLib";
            this.rbLib.Size = new System.Drawing.Size(87, 17);
            this.rbLib.TabIndex = 3;
            this.rbLib.TabStop = true;
            this.rbLib.Text = "library file(*.a)";
            this.rbLib.UseVisualStyleBackColor = true;
            this.rbLib.CheckedChanged += new System.EventHandler(this.rbLib_CheckedChanged);
            // 
            // rbVSO
            // 
            this.rbVSO.AutoSize = true;
            this.rbVSO.Location = new System.Drawing.Point(20, 103);
            this.rbVSO.Name = "rbVSO";
            this.rbVSO.Size = new System.Drawing.Size(58, 17);
            this.rbVSO.TabIndex = 2;
            this.rbVSO.TabStop = true;
            this.rbVSO.Text = "vso file";
            this.rbVSO.UseVisualStyleBackColor = true;
            // 
            // rbVSM
            // 
            this.rbVSM.AutoSize = true;
            this.rbVSM.Location = new System.Drawing.Point(20, 72);
            this.rbVSM.Name = "rbVSM";
            this.rbVSM.Size = new System.Drawing.Size(60, 17);
            this.rbVSM.TabIndex = 1;
            this.rbVSM.TabStop = true;
            this.rbVSM.Text = "vsm file";
            this.rbVSM.UseVisualStyleBackColor = true;
            // 
            // rbVXP
            // 
            this.rbVXP.AutoSize = true;
            this.rbVXP.Location = new System.Drawing.Point(20, 36);
            this.rbVXP.Name = "rbVXP";
            this.rbVXP.Size = new System.Drawing.Size(58, 17);
            this.rbVXP.TabIndex = 0;
            this.rbVXP.TabStop = true;
            this.rbVXP.Text = "vxp file";
            this.rbVXP.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(8, 254);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(345, 56);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Output Path";
            // 
            // Options
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(403, 410);
            this.Controls.Add(this.tbCtlOptions);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Options";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Options_FormClosing);
            this.tbCtlOptions.ResumeLayout(false);
            this.buildPage.ResumeLayout(false);
            this.buildPage.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.dirPage.ResumeLayout(false);
            this.dirPage.PerformLayout();
            this.outputPage.ResumeLayout(false);
            this.outputPage.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The includePath, incServiceFilePath and libPath arguments seed the directory lists only
        /// when optioncfg.xml does not exist. Several steps below re-read projConfig, and each of
        /// those readers shows its own error box when the file is missing.
        /// </summary>
        public Options(string projConfig, string includePath, string incServiceFilePath, string libPath, string sysIni)	
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _includePath = new System.Collections.ArrayList();
            _libPath = new System.Collections.ArrayList();
            _projConfig = projConfig;
            // optioncfg.xml sits in the same folder as the project config file.
            _optionConfig = Path.GetDirectoryName(_projConfig) + "\\optioncfg.xml";
            _sysIni = sysIni;
            // Stays 0 unless optioncfg.xml has a select element or the Advance dialog returns a
            // new value.
            _selectindex = 0;

            
            // Null here means not yet loaded. InitParser fills every toolchain field from the INI
            // before any value from optioncfg.xml overrides it.
            this._adscpu = null;
            this._adscompiler = null;
            this._outputpath = null;
            this._adslinker = null;
            this._rvctcpu = null;
            this._rvctlinker = null;
            this._rvctcompiler = null;
            this._gcccpu = null;
            this._gcclinker = null;
            this._gcccompiler = null;
            // Thumb mode is off unless optioncfg.xml holds thumbenbale with the exact text TRUE.
            this._bthumbcommd = false;
            // GetVenusType also sets _vpistyle while it reads the venus element.
            this._bstyleVPI = GetVenusType();
            
            // The designer already filled this combo. InitParser adds the three items again in
            // ADS, RVCT, GCC order, so clearing here avoids duplicates and keeps each index equal
            // to its compiler type.
            this.cbxCompiler.Items.Clear();
            // checkBox1_CheckedChanged has an empty body, so setting the box only mirrors the flag
            // and never feeds back into it.
            checkThumbC.Checked = this._bthumbcommd;

            // InitParser returns true only when optioncfg.xml exists. Otherwise the lists start
            // from the paths passed in, with the include path ahead of the service include path.
            if (!InitParser())
            {
                // These three entries are added as given, without the duplicate check that applies
                // to entries read from optioncfg.xml.
                _includePath.Add(includePath);
                _includePath.Add(incServiceFilePath);
                _libPath.Add(libPath);
            }
            
            // Init loads _compilerType from the registry, and InitCompilerPage needs that value,
            // so Init must run first.
            Init();
            InitCompilerPage();
            InitDirectoryPage();
            InitOutputPage();
            // No row is selected yet, so delete, up and down start disabled while add stays
            // usable.
            EnableButton(false);
            
        }

        /// <summary>
        /// Returns the dialog's own list rather than a copy, so changes made by the caller also
        /// change the dialog's state.
        /// </summary>
        public ArrayList IncludePath
        {
            get
            {
                return _includePath;
            }
        }

        /// <summary>
        /// Returns the dialog's own library list, in the order the user left it.
        /// </summary>
        public ArrayList LibPath
        {
            get
            {
                return _libPath;
            }
        }


        /// <summary>
        /// ADS cpu string after INI defaults, optioncfg.xml and any Advance edits.
        /// </summary>
        public string AdsCpu
        {
          get
          {
            return this._adscpu;
          }
        }

        /// <summary>
        /// Returns the thumb variant when thumb mode is on. AdsMainCompiler always returns the
        /// plain one.
        /// </summary>
        public string AdsCompiler
        {
          get
          {
            if (!this._bthumbcommd)
              return this._adscompiler;
            else
              return this._adstcccompiler;
          }
        }

        /// <summary>
        /// Reflects the flag as it was loaded, or as last saved by an OK button. Unsaved checkbox
        /// changes are not included.
        /// </summary>
        public bool ThumbEnable
        {
          get
          {
            return this._bthumbcommd;
          }
        }

        /// <summary>
        /// Always the non-thumb ADS compiler, whatever the thumb flag says.
        /// </summary>
        public string AdsMainCompiler
        {
          get
          {
            return this._adscompiler;
          }
        }

        /// <summary>
        /// Updated on every change to TextOutputPath, so after the dialog closes it holds the last
        /// text in the box, including after Cancel.
        /// </summary>
        public string OutputPath
        {
          get
          {
            return this._outputpath;
          }
        }

        /// <summary>
        /// Private copy of ThumbEnable that reads the same flag.
        /// </summary>
        private bool bThumbEnable
        {
          get
          {
            return this._bthumbcommd;
          }
        }

        /// <summary>
        /// True when the venus value is one of the recognised VPI kinds, or when bVPIChek was
        /// checked at the last OK.
        /// </summary>
        public bool bStyleVPI
        {
          get
          {
            return this._bstyleVPI;
          }
        }

		/// <summary>
		/// Set only while reading venus in GetVenusType. Checking or clearing bVPIChek does not
		/// change it.
		/// </summary>
		public TargetVPIType OutputVPIType
		{
			get
			{
				return this._vpistyle;
			}
		}

        /// <summary>
        /// ADS linker string. There is no separate thumb linker, so the value is the same in both
        /// modes.
        /// </summary>
        public string AdsLinker
        {
          get
          {
            return this._adslinker;
          }
        }

        /// <summary>
        /// RVCT cpu string, shared by thumb and non-thumb builds.
        /// </summary>
        public string RvctCpu
        {
          get
          {
            return this._rvctcpu;
          }
        }

        /// <summary>
        /// Chooses between the plain and thumb RVCT compiler strings according to the saved thumb
        /// flag.
        /// </summary>
        public string RvctCompiler
        {
          get
          {
            if (!this._bthumbcommd)
              return this._rvctcompiler;
            else
              return this._rvcttcccompiler;
          }
        }

        /// <summary>
        /// Always the thumb RVCT compiler, even when thumb mode is off.
        /// </summary>
        public string RvctTccCompiler
        {
          get
          {
            return this._rvcttcccompiler;
          }
        }

        public string RvctLinker
        {
          get
          {
            return this._rvctlinker;
          }
        }

        public string GCCCpu
        {
          get
          {
            return this._gcccpu;
          }
        }

        /// <summary>
        /// Chooses between the plain and thumb GCC compiler strings according to the saved thumb
        /// flag.
        /// </summary>
        public string GCCCompiler
        {
          get
          {
            if (!this._bthumbcommd)
              return this._gcccompiler;
            else
              return this._gcctcccompiler;
          }
        }

        /// <summary>
        /// GCC linker string, used in both modes.
        /// </summary>
        public string GCCLinker
        {
          get
          {
            return this._gcclinker;
          }
        }

        /// <summary>
        /// Returns the same linker string as GCCLinker, because only one GCC linker field exists.
        /// </summary>
        public string GCCTccLinker
        {
          get
          {
            return this._gcclinker;
          }
        }

        /// <summary>
        /// Always the thumb GCC compiler, regardless of the thumb flag.
        /// </summary>
        public string GCCTccCompiler
        {
          get
          {
            return this._gcctcccompiler;
          }
        }
 
        /// <summary>
        /// Loads the compiler type and the makefile flag from the registry. When a value is
        /// missing, it creates that value with a default, so later reads and the change checks in
        /// SaveCompilerSetting and SaveExportMake find it.
        /// </summary>
        private void Init()
        {
            RegOperate regOpr = new RegOperate();

            // Both existence checks must succeed before the stored number is used. Otherwise the
            // default branch runs and writes ADS.
            if (regOpr.IsRegitemExist("compiler") && regOpr.IsRegKeyExist("compiler"))
            {
                _compilerType = Convert.ToInt32(regOpr.GetRegitemValue("compiler"));
                // Valid values are 0 for ADS, 1 for RVCT and 2 for GCC; 3 or more falls back to 0.
                // A non-numeric value makes Convert.ToInt32 throw.
                if (_compilerType >= 3)
                {
                    _compilerType = (int)ARMCompiler.ADS12;
                }
            }
            else
            {
                // First run: defaults to ADS and creates the value so later reads find it.
                _compilerType = (int)ARMCompiler.ADS12;
                regOpr.CreateRegItem("SOFTWARE\\MRE\\compiler");
                regOpr.SetRegitemValue("compiler", _compilerType, RegistryValueKind.DWord);
            }

            if (regOpr.IsRegitemExist("makefile") && regOpr.IsRegKeyExist("makefile"))
            {
                string makefile = regOpr.GetRegitemValue("makefile");
                // Only the exact string "checked" enables makefile export; any other stored text
                // counts as off.
                if (makefile == "checked")
                {
                    _exportMakefile = true;
                }
                else
                {
                    _exportMakefile = false;
                }
            }
            else
            {
                // First run: makefile export defaults to on, and the string checked is stored,
                // which is the form SaveExportMake later compares against.
                _exportMakefile = true;
                regOpr.CreateRegItem("SOFTWARE\\MRE\\makefile");
                regOpr.SetRegitemValue("makefile", "checked", RegistryValueKind.String);
            }
        }


        /// <summary>
        /// The add button is never touched here. Only the three buttons that act on a selected row
        /// follow the selection.
        /// </summary>
        private void EnableButton(bool bEnable)
        {
            btnDelete.Enabled = bEnable;
            btnUp.Enabled = bEnable;
            btnDown.Enabled = bEnable;

        }

        /// <summary>
        /// Loads the toolchain strings in layers: INI defaults chosen by project type, then values
        /// from optioncfg.xml, then a second INI pass if the ADS cpu is still null. It also refills
        /// cbxCompiler and syncs the thumb checkbox. The return value tells the constructor whether
        /// to seed the directory lists from its arguments.
        /// </summary>
        private bool InitParser()
        {
            // Each of these calls opens and scans the project config again.
            string mreOutputType = GetOutputType();
            string strMreVersion = GetMREVersion();

            // The INI defaults depend on the project type. Type "1" (vsm) reads the VSM-specific
            // ADS keys, type "2" (vso) reads the VSO-specific RVCT and GCC keys, and any other
            // type uses the plain keys. Values from optioncfg.xml below override all of these.
            if (mreOutputType == "1")
            {
                //vsm
                _adscpu = IniOperate.GetIniValue("MakePara", "ADSCPU", "", _sysIni);
                _adscompiler = IniOperate.GetIniValue("MakePara", "ADSVSMCompiler", "", _sysIni);
                _adstcccompiler = IniOperate.GetIniValue("MakePara", "ADSTccVSMCompiler", "", _sysIni);
                _adslinker = IniOperate.GetIniValue("MakePara", "ADSVSMLinker", "", _sysIni);
            }
            else
            {
                //others
                _adscpu = IniOperate.GetIniValue("MakePara", "ADSCPU", "", _sysIni);
                _adscompiler = IniOperate.GetIniValue("MakePara", "ADSCompiler", "", _sysIni);
                _adstcccompiler = IniOperate.GetIniValue("MakePara", "ADSTccCompiler", "", _sysIni);
                _adslinker = IniOperate.GetIniValue("MakePara", "ADSLinker", "", _sysIni);
            }


            // Type 2 switches both the RVCT and GCC keys to their VSO names, while the cpu keys
            // stay the same for every type.
            if (mreOutputType == "2")
            {
                _rvctcpu = IniOperate.GetIniValue("MakePara", "RVCTCPU", "", _sysIni);
                _rvctcompiler = IniOperate.GetIniValue("MakePara", "RVCTVSOCompiler", "", _sysIni);
                _rvcttcccompiler = IniOperate.GetIniValue("MakePara", "RVCTTccVSOCompiler", "", _sysIni);
                _rvctlinker = IniOperate.GetIniValue("MakePara", "RVCTVSOLinker", "", _sysIni);

                _gcccpu = IniOperate.GetIniValue("MakePara", "GCCCPU", "", _sysIni);
                _gcccompiler = IniOperate.GetIniValue("MakePara", "GCCVSOCompiler", "", _sysIni);
                _gcctcccompiler = IniOperate.GetIniValue("MakePara", "GCCTccVSOCompiler", "", _sysIni);
                _gcclinker = IniOperate.GetIniValue("MakePara", "GCCVSOLinker", "", _sysIni);
            }
            else
            {
                _rvctcpu = IniOperate.GetIniValue("MakePara", "RVCTCPU", "", _sysIni);
                _rvctcompiler = IniOperate.GetIniValue("MakePara", "RVCTCompiler", "", _sysIni);
                _rvcttcccompiler = IniOperate.GetIniValue("MakePara", "RVCTTccCompiler", "", _sysIni);
                _rvctlinker = IniOperate.GetIniValue("MakePara", "RVCTLinker", "", _sysIni);

                _gcccpu = IniOperate.GetIniValue("MakePara", "GCCCPU", "", _sysIni);
                _gcccompiler = IniOperate.GetIniValue("MakePara", "GCCCompiler", "", _sysIni);
                _gcctcccompiler = IniOperate.GetIniValue("MakePara", "GCCTccCompiler", "", _sysIni);
                _gcclinker = IniOperate.GetIniValue("MakePara", "GCCLinker", "", _sysIni);
            }

            // The output path default comes from section PATH, key OutputPath. An OutputPath
            // element in optioncfg.xml replaces it.
            this._outputpath = IniOperate.GetIniValue("PATH", "OutputPath", "", _sysIni);

            bool bcfgExist = false;
            // When optioncfg.xml is missing, the INI values read above stand and the method
            // reports false.
            if (this._optionConfig.Length > 0 && System.IO.File.Exists(this._optionConfig))
            {
                bcfgExist = true;
                XmlTextReader reader = new XmlTextReader(_optionConfig);
                reader.XmlResolver = null;
                //read and parser
                while (reader.Read())
                {
                    // Tag names are compared case-sensitively, so a misspelled or differently
                    // cased element is silently ignored and its INI default remains.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // The name is captured before the extra Read moves the reader off the
                        // element onto its text.
                        string itemName = reader.Name;
                        // Moves to the node after the start tag and takes its Value as the
                        // setting, so each setting element must hold its text directly.
                        reader.Read();
                        switch (itemName)
                        {
                            case "mreversion":
                                // Convert.ToInt32 here and int.Parse for "select" throw
                                // FormatException on non-numeric text, and the exception
                                // propagates out of the constructor.
                                _version = Convert.ToInt32(reader.Value);
                                break;
                            case "adscpu":
                                // The cpu strings are trimmed at both ends. For example, a value
                                // read as " arm7 " becomes "arm7".
                                _adscpu = reader.Value.Trim();
                                break;
                            case "adscompiler":
                                _adscompiler = reader.Value.Trim();
                                break;
                            case "adstcccompiler":
                                _adstcccompiler = reader.Value.Trim();
                                break;
                            case "adslinker":
                                _adslinker = reader.Value.Trim();
                                break;

                            case "rvctcpu":
                                _rvctcpu = reader.Value.Trim();
                                break;
                            case "rvctcompiler":
                                // Only leading whitespace is removed from the RVCT and GCC
                                // compiler and linker strings. Trailing spaces are kept, unlike
                                // the cpu values.
                                _rvctcompiler = reader.Value.TrimStart();
                                break;
                            case "rvcttcccompiler":
                                _rvcttcccompiler = reader.Value.TrimStart();
                                break;
                            case "rvctlinker":
                                _rvctlinker = reader.Value.TrimStart();
                                break;

                            case "gcccpu":
                                _gcccpu = reader.Value.Trim();
                                break;
                            case "gcccompiler":
                                _gcccompiler = reader.Value.TrimStart();
                                break;
                            case "gcctcccompiler":
                                _gcctcccompiler = reader.Value.TrimStart();
                                break;
                            case "gcclinker":
                                _gcclinker = reader.Value.TrimStart();
                                break;

                            case "select":
                                _selectindex = int.Parse(reader.Value);
                                break;
                            case "includepath":
                                // Skips an exact duplicate already in the list. The path is kept
                                // as stored in the file.
                                if (!_includePath.Contains(reader.Value))
                                {
                                    _includePath.Add(reader.Value);
                                }
                                break;
                            // OutputPath is matched with its capital letters, unlike every other
                            // tag read here, and it must be written with the same spelling.
                            case "OutputPath":
                                this._outputpath = reader.Value.Trim();
                                break;
                            case "librarypath":
                                // Same duplicate rule as for include paths. An entry equal to one
                                // already added, such as the libPath argument, is not added twice.
                                if (!_libPath.Contains(reader.Value))
                                {
                                    _libPath.Add(reader.Value);
                                }
                                break;
                            // The tag is spelled "thumbenbale" both here and where
                            // Options_FormClosing writes it, and the two must stay identical. Only
                            // the exact text "TRUE" enables thumb mode.
                            case "thumbenbale":
                                if (reader.Value == "TRUE")
                                {
                                    _bthumbcommd = true;
                                }
                                else
                                {
                                    _bthumbcommd = false;
                                }
                                break;
                            // Unrecognised elements are skipped and leave their fields unchanged.
                            default:
                                break;
                        }
                    }
                }
                // The reader is closed only on this normal path. An exception from a numeric parse
                // above leaves it open.
                reader.Close();
            }
            else
            {
                bcfgExist = false;
            }

            // If _adscpu is still null after the XML pass, the INI defaults are read again by the
            // same project-type rules.
            if (_adscpu == null)
            {
                if (mreOutputType == "1")
                {
                    //vsm
                    _adscpu = IniOperate.GetIniValue("MakePara", "ADSCPU", "", _sysIni);
                    _adscompiler = IniOperate.GetIniValue("MakePara", "ADSVSMCompiler", "", _sysIni);
                    _adstcccompiler = IniOperate.GetIniValue("MakePara", "ADSTccVSMCompiler", "", _sysIni);
                    _adslinker = IniOperate.GetIniValue("MakePara", "ADSVSMLinker", "", _sysIni);
                }
                else
                {
                    //others
                    _adscpu = IniOperate.GetIniValue("MakePara", "ADSCPU", "", _sysIni);
                    _adscompiler = IniOperate.GetIniValue("MakePara", "ADSCompiler", "", _sysIni);
                    _adstcccompiler = IniOperate.GetIniValue("MakePara", "ADSTccCompiler", "", _sysIni);
                    _adslinker = IniOperate.GetIniValue("MakePara", "ADSLinker", "", _sysIni);
                }


                if (mreOutputType == "2")
                {
                    //vso
                    _rvctcpu = IniOperate.GetIniValue("MakePara", "RVCTCPU", "", _sysIni);
                    _rvctcompiler = IniOperate.GetIniValue("MakePara", "RVCTVSOCompiler", "", _sysIni);
                    _rvcttcccompiler = IniOperate.GetIniValue("MakePara", "RVCTTccVSOCompiler", "", _sysIni);
                    _rvctlinker = IniOperate.GetIniValue("MakePara", "RVCTVSOLinker", "", _sysIni);
                    _gcccpu = IniOperate.GetIniValue("MakePara", "GCCCPU", "", _sysIni);
                    _gcccompiler = IniOperate.GetIniValue("MakePara", "GCCVSOCompiler", "", _sysIni);
                    _gcctcccompiler = IniOperate.GetIniValue("MakePara", "GCCTccVSOCompiler", "", _sysIni);
                    _gcclinker = IniOperate.GetIniValue("MakePara", "GCCVSOLinker", "", _sysIni);
                }
                else
                {
                    //others
                    _rvctcpu = IniOperate.GetIniValue("MakePara", "RVCTCPU", "", _sysIni);
                    _rvctcompiler = IniOperate.GetIniValue("MakePara", "RVCTCompiler", "", _sysIni);
                    _rvcttcccompiler = IniOperate.GetIniValue("MakePara", "RVCTTccCompiler", "", _sysIni);
                    _rvctlinker = IniOperate.GetIniValue("MakePara", "RVCTLinker", "", _sysIni);

                    _gcccpu = IniOperate.GetIniValue("MakePara", "GCCCPU", "", _sysIni);
                    _gcccompiler = IniOperate.GetIniValue("MakePara", "GCCCompiler", "", _sysIni);
                    _gcctcccompiler = IniOperate.GetIniValue("MakePara", "GCCTccCompiler", "", _sysIni);
                    _gcclinker = IniOperate.GetIniValue("MakePara", "GCCLinker", "", _sysIni);
                }
            }

            // The order matters: indexes 0, 1 and 2 must match the _compilerType values for ADS,
            // RVCT and GCC used by Init and SaveCompilerSetting.
            this.cbxCompiler.Items.Add("ADS1.2");
            this.cbxCompiler.Items.Add("RVCT3.1");
            this.cbxCompiler.Items.Add("GCC");
            // Syncs the checkbox with any thumb flag that optioncfg.xml just loaded.
            checkThumbC.Checked = this._bthumbcommd;

            // True only when optioncfg.xml existed and was read. This holds even if the file
            // contained no path entries, in which case both lists stay empty.
            return bcfgExist;
        }

        /// <summary>
        /// Trims cbxCompiler to the compilers allowed for the project type and selects the stored
        /// one. It runs at construction and again each time the build tab is shown. Selecting an
        /// item raises cbxCompiler_SelectedIndexChanged, which can rewrite _compilerType to match
        /// what is shown.
        /// </summary>
        private void InitCompilerPage()
        {

            // Without config.xml both are "", read as 0.
            int iMreType, iMreVersion;
            int.TryParse(this.GetOutputType(), out iMreType);
            int.TryParse(this.GetMREVersion(), out iMreVersion);

            // Falls back to ADS when the list is empty or the stored type is larger than the item
            // count.
            if (cbxCompiler.Items.Count < 1 || cbxCompiler.Items.Count < _compilerType)
            {
                cbxCompiler.SelectedIndex = 0;//default ads
            }

            // checkExport may be hidden, but it still carries the flag that SaveExportMake stores,
            // so it is kept in sync here.
            if (this._exportMakefile == true)
            {
                checkExport.Checked = true;//default export makefile
            }
            else
            {
                checkExport.Checked = false;
            }

            // GetVenusType also resets _bstyleVPI and _vpistyle from the project config every time
            // this page is built.
            bool bchecked = this.GetVenusType();
            // Removing items shifts indexes, so the branches that trim the list select by text.
            // Only the untrimmed VXP and library cases use _compilerType as an index.
            if (iMreType == (int)TargetType.VXP && bchecked)
            {
                // Removing an item that is not present does nothing, so revisiting this tab after
                // an earlier trim is harmless.
                cbxCompiler.Items.Remove("GCC");
                // GCC is not offered in this VPI case, so a stored GCC choice (2) selects ADS.
                if (this._compilerType == (int)ARMCompiler.GCC || this._compilerType == (int)ARMCompiler.ADS12)
                {
                    cbxCompiler.SelectedItem = "ADS1.2";
                }
                else
                {
                    cbxCompiler.SelectedItem = "RVCT3.1";
                }
            }
            else if (iMreType == (int)TargetType.VXP)
            {
                // Nothing was removed for a plain vxp project, so index 0, 1 or 2 is exactly the
                // stored compiler type.
                cbxCompiler.SelectedIndex = this._compilerType;
            }
            else if (iMreType == (int)TargetType.VSM)
            {
                // Only ADS is offered for vsm. Selecting it raises the change handler, which sets
                // _compilerType to 0 even if RVCT or GCC was stored.
                cbxCompiler.Items.Remove("RVCT3.1");
                cbxCompiler.Items.Remove("GCC");
                cbxCompiler.SelectedItem = "ADS1.2";
            }
            else if (iMreType == (int)TargetType.VSO)
            {
                cbxCompiler.Items.Remove("ADS1.2");
                // VSO offers no ADS, so any stored type other than GCC, including 0, selects RVCT.
                if (this._compilerType != (int)ARMCompiler.GCC)
                {
                    cbxCompiler.SelectedItem = "RVCT3.1";
                }
                else
                {
                    cbxCompiler.SelectedItem = "GCC";
                }
            }
            else if (iMreType == (int)TargetType.LIB)
            {
                // A library project keeps all three items, so the stored type doubles as the
                // index, as in the plain vxp case.
                cbxCompiler.SelectedIndex = this._compilerType;
            }

            // Overwrites any unsaved checkbox change with the saved flag each time the build tab
            // is rebuilt.
            checkThumbC.Checked = this._bthumbcommd;
        }

        /// <summary>
        /// Restores which list was last shown, fills pathList from the matching ArrayList and
        /// clears the row-dependent buttons.
        /// </summary>
        private void InitDirectoryPage()
        {
            //Init the dir attribute
            RegOperate regOpr = new RegOperate();
            // The registry value "directory" remembers which list was shown: 0 for include files,
            // 1 for library files. Assigning SelectedIndex raises cbxInclude_SelectedIndexChanged,
            // which fills the list as well.
            if (regOpr.IsRegitemExist("directory"))
            {
                // A stored value other than 0 or 1 makes this assignment throw, because the combo
                // has only two items.
                cbxInclude.SelectedIndex = Convert.ToInt32(regOpr.GetRegitemValue("directory"));
            }
            else
            {
                cbxInclude.SelectedIndex = 0;
                regOpr.CreateRegItem("SOFTWARE\\MRE\\directory");
                regOpr.SetRegitemValue("directory", cbxInclude.SelectedIndex, RegistryValueKind.DWord);
            }

            // Assigning the index the combo already holds raises no change event, so the list is
            // filled explicitly here as well.
            if (cbxInclude.SelectedIndex == 0)
            {
                InitIncludeFilesList();
            }
            else
            {
                InitLibraryFilesList();
            }

            // Focus goes to the kind selector, so the Directory tab opens with no row selected.
            cbxInclude.Focus();
            EnableButton(false);

        }

        /// <summary>
        /// Rebuilds the rows from the include ArrayList so their order and indexes match it
        /// exactly.
        /// </summary>
        private void InitIncludeFilesList()
        {
            pathList.Items.Clear();
            foreach (string s in this._includePath)
            {
                pathList.Items.Add(s);
            }
        }

        /// <summary>
        /// Rebuilds the rows from the library ArrayList in the same way, so index-based edits stay
        /// aligned.
        /// </summary>
        private void InitLibraryFilesList()
        {
            pathList.Items.Clear();
            foreach (string s in this._libPath)
            {
                pathList.Items.Add(s);
            }
        }

        //output
        private string GetOutputType()
        {

            // XmlResolver is null, so no external DTD or entity is fetched. The method returns the
            // text of the first type element: "0" for vxp, "1" for vsm, "2" for vso, "3" for
            // library, or "" when config.xml is missing.
            XmlTextReader reader = new XmlTextReader(_projConfig);
            reader.XmlResolver = null;
            string strType = string.Empty;
            if (!File.Exists(_projConfig))
            {
                MessageBox.Show("Cannot find the config.xml file.",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return strType;
            }

            // Stops at the first type element anywhere in the document. The extra Read takes the
            // text placed directly inside it.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "type")
                {
                    reader.Read();
                    strType = reader.Value;
                    break;
                }
            }
            // A config without a type element returns "", which the switch statements and TryParse
            // calls treat as no known type or as 0.
            reader.Close();
            return strType;
        }

        private string GetVPIType()
        {

            XmlTextReader reader = new XmlTextReader(_projConfig);
            reader.XmlResolver = null;
            string strType = string.Empty;
            if (!File.Exists(_projConfig))
            {
                MessageBox.Show("Cannot find the config.xml file.",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return strType;
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "venus")
                {

                    if (reader.Value == "checked")
                    {
                        _bstyleVPI = true;
                        this._vpistyle = TargetVPIType.VPI_WIDGET;
                        break;
                    }
                    else
                    {

						this._bstyleVPI = true;
						this._vpistyle = TargetVPIType.VPI_NONE;
						if (reader.Value == "1")
						{
							this._vpistyle = TargetVPIType.VPI_WIDGET;
						}
						else if (reader.Value == "3")
						{
							_vpistyle = TargetVPIType.VPI_LAUNCHER;
						}
						else if (reader.Value == "4")
						{
							_vpistyle = TargetVPIType.VPI_SCREEN_LOCK;
						}
						else if (reader.Value == "2")
						{
							_vpistyle = TargetVPIType.VPI_WALLPAPER;
						}
						else if (reader.Value == "5")
						{
							_vpistyle = TargetVPIType.VPI_OTHERS;
						}
                        else
                        {
                            this._bstyleVPI = false;
                            this._vpistyle = TargetVPIType.VPI_NONE;
                        }
                        break;
                    }
                }
            }
            reader.Close();
            return strType;
        }

        /// <summary>
        /// Returns the text of the first mreversion element in the project config, or "" when the
        /// file is missing or the element is absent.
        /// </summary>
        private string GetMREVersion()
        {

            XmlTextReader reader = new XmlTextReader(_projConfig);
            reader.XmlResolver = null;
            string strVersion = string.Empty;
            if (!File.Exists(_projConfig))
            {
                MessageBox.Show("Cannot find the config.xml file.",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return strVersion;
            }

            // Scans node by node until the element is found, so only the first occurrence counts.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "mreversion")
                {
                    reader.Read();
                    strVersion = reader.Value;
                    break;
                }
            }
            reader.Close();
            return strVersion;
        }

        /// <summary>
        /// Maps the venus element: "checked" or "1" gives widget, "2" wallpaper, "3" launcher, "4"
        /// screen lock and "5" others. Any other text clears the VPI flag and sets VPI_NONE. The
        /// fields are set as a side effect of reading, and the VPI flag is returned.
        /// </summary>
        private bool GetVenusType()
        {

            XmlTextReader reader = new XmlTextReader(_projConfig);
            reader.XmlResolver = null;
            // When the file is missing, _bstyleVPI and _vpistyle keep their current values and
            // false is returned.
            if (!File.Exists(_projConfig))
            {
                MessageBox.Show("Cannot find the config.xml file.",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

            // If no venus element exists, the loop ends without changing either field and their
            // current VPI flag is returned.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "venus")
                {
                    // Moves from the start tag to the text inside it, which is the value compared
                    // below. The loop stops after the first venus element whatever its value.
                    reader.Read();
                    if (reader.Value == "checked")
                    {
                        this._bstyleVPI = true;
                        this._vpistyle = TargetVPIType.VPI_WIDGET;
                        break;
                    }
                    else
                    {
                        this._bstyleVPI = true;
                        this._vpistyle = TargetVPIType.VPI_NONE;
                        if (reader.Value == "1")
                        {
                            this._vpistyle = TargetVPIType.VPI_WIDGET;
                        }
                        else if (reader.Value == "3")
                        {
                            this._vpistyle = TargetVPIType.VPI_LAUNCHER;
                        }
                        else if (reader.Value == "4")
                        {
                            this._vpistyle = TargetVPIType.VPI_SCREEN_LOCK;
                        }
                        else if (reader.Value == "2")
                        {
                            this._vpistyle = TargetVPIType.VPI_WALLPAPER;
                        }
                        else if (reader.Value == "5")
                        {
                            this._vpistyle = TargetVPIType.VPI_OTHERS;
                        }
                        else
                        {
                            this._bstyleVPI = false;
                            this._vpistyle = TargetVPIType.VPI_NONE;
                        }
                        break;
                    }
                }
            }
            reader.Close();
            return this._bstyleVPI;
        }

        
        /// <summary>
        /// Shows the project output type and current output path. It runs at construction and on
        /// each visit to the Output tab.
        /// </summary>
        private void InitOutputPage()
        {
            string strType = GetOutputType();

            switch (strType)
            {
                case "0":
                    rbVXP.Checked = true;
                    break;
                case "1":
                    rbVSM.Checked = true;
                    break;
                case "2":
                    rbVSO.Checked = true;
                    break;
                case "3":
                    rbLib.Checked = true;
                    break;
                default:
                    break;
            }              
            // The output type comes from config.xml. The radio buttons only show it and are
            // disabled, and an unknown type leaves none of them checked.
            rbLib.Enabled = false;
            rbVSM.Enabled = false;
            rbVSO.Enabled = false;
            rbVXP.Enabled = false;

            // bVPIChek is what SaveCompilerSetting copies into _bstyleVPI, so it is reset from the
            // field here to discard unsaved changes.
            this.bVPIChek.Checked = false;
            // Setting the text raises TextOutputPath_TextChanged, which writes the same value back
            // to _outputpath.
            this.TextOutputPath.Text = this._outputpath;
            // The checkbox shows the flag as last set by GetVenusType or by a save.
            if (this._bstyleVPI)
            {
                this.bVPIChek.Checked = true;
            }
            else
            {
                this.bVPIChek.Checked = false;
            }


        }
            

        /// <summary>
        /// Thumb mode here is _bthumbcommd, which changes only when SaveCompilerSetting copies the
        /// checkbox. Toggling the box without OK therefore does not switch which compiler set this
        /// dialog edits.
        /// </summary>
        private void btnAdvance_Click(object sender, System.EventArgs e)
        {
            // A new dialog is created each time, seeded from the current fields, so edits accepted
            // in an earlier Advance session carry over.
            AdvanceOptions advspecify = new AdvanceOptions();

            advspecify.AdsCpu = _adscpu;
            advspecify.AdsLinker = _adslinker;

            advspecify.RvctCpu = _rvctcpu;
            advspecify.RvctLinker = _rvctlinker;

            advspecify.GCCCpu = _gcccpu;
            advspecify.GCCCompiler = _gcccompiler;
            advspecify.GCCLinker = _gcclinker;

            advspecify.SelectIndex = this._selectindex;

            // The dialog shows one compiler per toolchain; in thumb mode these are the thumb
            // variants, and the results go back to the same set below. This branch overrides the
            // GCCCompiler value assigned above.
            if (this._bthumbcommd)
            {
                advspecify.AdsCompiler = _adstcccompiler;
                advspecify.RvctCompiler = _rvcttcccompiler;
                advspecify.GCCCompiler = _gcctcccompiler;
            }
            else
            {
                advspecify.AdsCompiler = _adscompiler;
                advspecify.RvctCompiler = _rvctcompiler;
                advspecify.GCCCompiler = _gcccompiler;
            }
            // Init runs only after every input is assigned, including the compiler set picked by
            // the thumb branch.
            advspecify.Init();

            // Any other result leaves every field unchanged.
            if (advspecify.ShowDialog() == DialogResult.OK)
            {
                _adscpu = advspecify.AdsCpu;
                _adslinker = advspecify.AdsLinker;

                _rvctcpu = advspecify.RvctCpu;
                _rvctlinker = advspecify.RvctLinker;

                _gcccpu = advspecify.GCCCpu;
                _gcclinker = advspecify.GCCLinker;

                // The compilers go back to the set the dialog was given, thumb or plain.
                if (this._bthumbcommd)
                {
                    _adstcccompiler = advspecify.AdsCompiler;
                    _rvcttcccompiler = advspecify.RvctCompiler;
                    _gcctcccompiler = advspecify.GCCCompiler;
                }
                else
                {
                    _adscompiler = advspecify.AdsCompiler;
                    _rvctcompiler = advspecify.RvctCompiler;
                    _gcccompiler = advspecify.GCCCompiler;
                }
                _selectindex = advspecify.SelectIndex; //save the new setting before advanced 
            }
        }

        /// <summary>
        /// Returns the Add/Update button to add mode, lets the user pick a folder and appends it to
        /// both the visible list and the backing list for the selected kind.
        /// </summary>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {

            this.buttonUpdate.Text = "Add";
            this.textOneItem.Clear();

            FolderSel f = new FolderSel();
            if (f.ShowDialog() == DialogResult.OK)
            {
                // A dialog that returns OK without a path adds nothing.
                if (f.FullPath != null)
                {
                    // Duplicates are checked against the visible list, which mirrors the list for
                    // the selected kind. The comparison is exact and case-sensitive.
                    if (!IsExistInList(f.FullPath))
                    {
                        // pathList and the ArrayList for the selected kind are index-aligned.
                        // Every add, delete, move and update changes both at the same position,
                        // and the index-based handlers rely on that.
                        this.pathList.Items.Insert(this.pathList.Items.Count, f.FullPath);
                        // The backing list is chosen by the combo index, 0 for include and 1 for
                        // library, the same rule the delete, move and update handlers use.
                        if (this.cbxInclude.SelectedIndex == 0)
                        {
                            _includePath.Add(f.FullPath);
                        }
                        else
                        {
                            _libPath.Add(f.FullPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the entries currently shown.
        /// </summary>
        private bool IsExistInList(string path)
        {
            for (int i = 0; i < pathList.Items.Count; i++)
            {
                if (path.Equals(pathList.Items[i].ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each tab switch rebuilds that page from the fields and the ArrayLists. The handlers
        /// write edits into those immediately, so the edits survive switching.
        /// </summary>
        private void tbCtlOptions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch (tbCtlOptions.SelectedIndex)
            {
                case 0:
                    InitCompilerPage();
                    break;
                case 1:
                    InitDirectoryPage();
                    break;
                case 2:
                    InitOutputPage();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps by item text rather than index, because the list may be trimmed. For example, in a
        /// vso project index 0 is RVCT3.1 and sets type 1.
        /// </summary>
        private void cbxCompiler_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string sel = cbxCompiler.SelectedItem.ToString();
            if (sel == "ADS1.2")
            {
                _compilerType = (int)ARMCompiler.ADS12;
            }
            else if (sel == "RVCT3.1")
            {
                _compilerType = (int)ARMCompiler.RVCT31;
            }
            else if (sel == "GCC")
            {
                _compilerType = (int)ARMCompiler.GCC;
            }
        }

        /// <summary>
        /// Only changes the field. The registry is written later by SaveExportMake when an OK
        /// button saves.
        /// </summary>
        private void checkExport_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkExport.Checked)
            {
                _exportMakefile = true;
            }
            else
            {
                _exportMakefile = false;
            }
        }

        /// <summary>
        /// Switches pathList between the include and library lists, remembers the choice in the
        /// registry and leaves edit mode.
        /// </summary>
        private void cbxInclude_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.buttonUpdate.Text = "Add";
            this.textOneItem.Clear();

            int nSel = cbxInclude.SelectedIndex;
            RegOperate regOpr = new RegOperate();
            int val = Convert.ToInt32(regOpr.GetRegitemValue("directory"));
            // The registry is written only when the choice differs from the stored one.
            if (nSel != val)
            {
                regOpr.SetRegitemValue("directory", nSel, RegistryValueKind.DWord);
            }
            switch (nSel)
            {
                case 0:
                    InitIncludeFilesList();
                    break;
                case 1:
                    InitLibraryFilesList();
                    break;
            }
            // Refilling the rows drops the selection, so the row-dependent buttons are disabled.
            EnableButton(false);
        }

        /// <summary>
        /// Removes the selected row from pathList and the same index from the backing list, then
        /// selects a neighbouring row.
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {

            this.buttonUpdate.Text = "Add";
            this.textOneItem.Clear();

            int idx = pathList.SelectedIndex;
            // With no selection idx is -1, so nothing is removed from either list.
            if (idx >= 0 &&
                idx < pathList.Items.Count)
            {
                pathList.Items.RemoveAt(idx);
                if (cbxInclude.SelectedIndex == 0)
                {
                    _includePath.RemoveAt(idx);
                }
                else
                {
                    _libPath.RemoveAt(idx);
                }
            }
            if (pathList.Items.Count > 0)
            {
                // After deleting index 3 the selection moves to 2. Deleting index 0 selects the
                // new first item.
                if (idx - 1 < 0)
                {
                    pathList.SelectedIndex = 0;
                }
                else
                {
                    pathList.SelectedIndex = idx - 1;
                }
            }
        }

        private void btnUp_Click(object sender, System.EventArgs e)
        {
            this.buttonUpdate.Text = "Add";
            this.textOneItem.Clear();

            int nIndex = pathList.SelectedIndex;

            // Covers both the first row and no selection (-1).
            if (nIndex <= 0)
            {
                return;
            }

            // The row object is kept so the same item can be reinserted one place higher.
            object cur = pathList.SelectedItem;

            pathList.Items.RemoveAt(nIndex);

            pathList.Items.Insert(nIndex - 1, cur);
            // The move is mirrored in the backing list so the index alignment holds. Reselecting
            // the moved row lets repeated presses keep moving it; for example, index 2 goes to 1.
            ArrayList paths = (cbxInclude.SelectedIndex == 0) ? _includePath : _libPath;
            object curPath = paths[nIndex];
            paths.RemoveAt(nIndex);
            paths.Insert(nIndex - 1, curPath);
            pathList.SelectedIndex = nIndex - 1;
        }

        /// <summary>
        /// Mirror of btnUp_Click: moves the selected row one place down in both pathList and the
        /// backing list, and keeps it selected.
        /// </summary>
        private void btnDown_Click(object sender, System.EventArgs e)
        {
            this.buttonUpdate.Text = "Add";
            this.textOneItem.Clear();

            int nIndex = pathList.SelectedIndex;
            int nCount = pathList.Items.Count;

            // Stops at the last row. With three rows, index 2 returns here, while index 1 moves to
            // 2.
            if (nIndex >= nCount - 1)
            {
                return;
            }

            object cur = pathList.SelectedItem;

            pathList.Items.RemoveAt(nIndex);

            pathList.Items.Insert(nIndex + 1, cur);
            ArrayList paths = (cbxInclude.SelectedIndex == 0) ? _includePath : _libPath;
            object curPath = paths[nIndex];
            paths.RemoveAt(nIndex);
            paths.Insert(nIndex + 1, curPath);
            pathList.SelectedIndex = nIndex + 1;
        }


        /// <summary>
        /// Runs on every close, whichever button closed the form, so optioncfg.xml receives the
        /// in-memory lists and compiler strings even after Cancel. Nothing is written when the
        /// project folder or config.xml is missing.
        /// </summary>
        private void Options_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this._optionConfig.Length <= 0)
            {
                return;
            }
            if (!Directory.Exists(Path.GetDirectoryName(this._projConfig)))
            {
                return ;
            }

            if (!File.Exists(_projConfig))
            {
                return;
            }

            // A new file gets the full layout: compiler settings under advanceoption, then an
            // option element with one includepath or librarypath entry per list item, in list
            // order.
            if (!File.Exists(_optionConfig))
            {
                XmlOperate xmlop = new XmlOperate(_optionConfig);
                xmlop.WriteStart();

                xmlop.WriteStartElement("packageinfo");
                // Every compiler string, select, OutputPath and thumbenbale is written under
                // advanceoption, using the tag names InitParser matches.
                xmlop.WriteStartElement("advanceoption");

                xmlop.WriteElementString("adscpu", this._adscpu);
                xmlop.WriteElementString("adscompiler", this._adscompiler);
                xmlop.WriteElementString("adstcccompiler", this._adstcccompiler);
                xmlop.WriteElementString("adslinker", this._adslinker);

                xmlop.WriteElementString("rvctcpu", this._rvctcpu);
                xmlop.WriteElementString("rvctcompiler", this._rvctcompiler);
                xmlop.WriteElementString("rvcttcccompiler", this._rvcttcccompiler);
                xmlop.WriteElementString("rvctlinker", this._rvctlinker);

                xmlop.WriteElementString("gcccpu", this._gcccpu);
                xmlop.WriteElementString("gcccompiler", this._gcccompiler);
                xmlop.WriteElementString("gcctcccompiler", this._gcctcccompiler);
                xmlop.WriteElementString("gcclinker", this._gcclinker);
                xmlop.WriteElementString("select", this._selectindex.ToString());
                xmlop.WriteElementString("OutputPath", this._outputpath);

                // TRUE and FALSE are the exact words InitParser compares against when reading the
                // flag back.
                if (this._bthumbcommd)
                {
                    xmlop.WriteElementString("thumbenbale", "TRUE");
                }
                else
                {
                    xmlop.WriteElementString("thumbenbale", "FALSE");
                }

                xmlop.WriteStartElement("option");

                string curValue = string.Empty;
                // curValue is reset from each item before any rewrite, so converting one path
                // never carries over into the next entry.
                foreach (string value in this._includePath)
                {
                    curValue = value;
                    // A colon marks a drive-qualified path. Util.GetRelativePath rewrites curValue
                    // in place relative to the project config; entries without a colon are written
                    // as they stand.
                    if (value.Contains(":"))
                    {
                        Util.GetRelativePath(_projConfig, ref curValue);
                    }
                    xmlop.WriteElementString("includepath", curValue);
                }


                foreach (string value in this._libPath)
                {
                    curValue = value;
                    if (value.Contains(":"))
                    {
                        Util.GetRelativePath(_projConfig, ref curValue);
                    }
                    xmlop.WriteElementString("librarypath", curValue);
                }

                xmlop.WriteEndElement();
                xmlop.WriteEnd();
            }
            else
            {

                // Existing file: known elements are set in place through UpdateElement, and
                // missing ones are added first.
                XmlOperate xmlop = new XmlOperate();
                xmlop.xmlFileName = _optionConfig;

                // The plain compiler strings are updated here. The thumb variants follow once
                // thumbenbale and its companion nodes are sure to exist.
                xmlop.UpdateElement("adscpu", this._adscpu);
                xmlop.UpdateElement("adscompiler", this._adscompiler);
                xmlop.UpdateElement("adslinker", this._adslinker);

                xmlop.UpdateElement("rvctcpu", this._rvctcpu);
                xmlop.UpdateElement("rvctcompiler", this._rvctcompiler);
                xmlop.UpdateElement("rvctlinker", this._rvctlinker);


                // An existing file may lack these nodes. Each one is added only when missing, so
                // that UpdateElement below finds a node to set.
                if (!xmlop.IsOptionNodeExist("gcccpu"))
                {
                    xmlop.AddElement("gcccpu", this._gcccpu, "advanceoption", "gcccpu");
                }

                if (!xmlop.IsOptionNodeExist("gcccompiler"))
                {
                    xmlop.AddElement("gcccompiler", this._gcccompiler, "advanceoption", "gcccompiler");
                }

                if (!xmlop.IsOptionNodeExist("gcclinker"))
                {
                    xmlop.AddElement("gcclinker", this._gcclinker, "advanceoption", "gcclinker");
                }


                xmlop.UpdateElement("gcccpu", this._gcccpu);

                xmlop.UpdateElement("gcccompiler", this._gcccompiler);

                xmlop.UpdateElement("gcclinker", this._gcclinker);

                xmlop.UpdateElement("select", this._selectindex.ToString());
                if (!xmlop.IsOptionNodeExist("OutputPath"))
                {
                    xmlop.AddElement("OutputPath", this._outputpath, "advanceoption", "OutputPath");
                }

                // The three thumb compiler nodes are added only together with thumbenbale, so a
                // file that already has thumbenbale is taken to have them as well.
                if (!xmlop.IsOptionNodeExist("thumbenbale"))
                {
                    if (this._bthumbcommd)
                    {
                        xmlop.AddElement("thumbenbale", "TRUE", "advanceoption", "thumbenbale");
                    }
                    else
                    {
                        xmlop.AddElement("thumbenbale", "FALSE", "advanceoption", "thumbenbale");
                    }
                    xmlop.AddElement("rvcttcccompiler", this._rvcttcccompiler, "advanceoption", "rvcttcccompiler");
                    xmlop.AddElement("adstcccompiler", this._adstcccompiler, "advanceoption", "adstcccompiler");
                    xmlop.AddElement("gcctcccompiler", this._gcctcccompiler, "advanceoption", "gcctcccompiler");
                }

                // Runs even when the node was just added, so the stored word matches the current
                // thumb flag.
                if (this._bthumbcommd)
                {
                    xmlop.UpdateElement("thumbenbale", "TRUE");
                }
                else
                {
                    xmlop.UpdateElement("thumbenbale", "FALSE");
                }

                xmlop.UpdateElement("rvcttcccompiler", this._rvcttcccompiler);
                xmlop.UpdateElement("adstcccompiler", this._adstcccompiler);
                xmlop.UpdateElement("gcctcccompiler", this._gcctcccompiler);
                xmlop.UpdateElement("OutputPath", this._outputpath);

                // The option element is dropped and rebuilt from the lists, so deleted or
                // reordered entries replace the old set instead of merging with it.
                xmlop.DeleteElement("option");
                string curValue = string.Empty;
                foreach (string value in this._includePath)
                {
                    curValue = value;
                    if (value.Contains(":"))
                    {
                        Util.GetRelativePath(_projConfig, ref curValue);
                    }
                    // Entries are added one at a time under option, in list order, with the same
                    // relative-path rewrite as in the new-file branch.
                    xmlop.AddElement("includepath", curValue, "option", "includepath");
                }


                foreach (string value in this._libPath)
                {
                    curValue = value;
                    if (value.Contains(":"))
                    {
                        Util.GetRelativePath(_projConfig, ref curValue);
                    }
                    xmlop.AddElement("librarypath", curValue, "option", "librarypath");
                }
            }
        }

        /// <summary>
        /// Skips SaveCompilerSetting and SaveExportMake, so the registry, the thumb flag and the
        /// VPI flag keep the values they had before the dialog opened.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void SaveCompilerSetting()
        {
            // SelectedIndex counts positions in the trimmed list, while the registry holds 0 for
            // ADS, 1 for RVCT and 2 for GCC. For VSO, ADS is removed, so RVCT sits at 0 and GCC at
            // 1; adding one stores 1 and 2. The VPI case removes only GCC, so ADS and RVCT keep
            // indexes 0 and 1 and need no shift.
            int nSet = cbxCompiler.SelectedIndex;
            int oldSet = -1;
            int ioutType;
            // Re-reads the project type so that the index shift matches the trimming done in
            // InitCompilerPage.
            int.TryParse(GetOutputType(), out ioutType);
            if (ioutType == (int)TargetType.VSO)
            {
                nSet++;
            }

            RegOperate regOpr = new RegOperate();
            string tempStr = regOpr.GetRegitemValue("compiler");
            if (tempStr != null)
            {
                // When the value is missing, oldSet stays -1, which forces the write.
                oldSet = Convert.ToInt32(tempStr);
            }
            // Writes only when the value changed, including the first save, when oldSet is still
            // -1.
            if (oldSet != nSet)
            {
                regOpr.SetRegitemValue("compiler", nSet, RegistryValueKind.DWord);
            }
            // These two copies are what Options_FormClosing writes out, so they must run before
            // Close. The thumb flag also decides which compiler set the property getters and the
            // Advance dialog use.
            this._bstyleVPI = this.bVPIChek.Checked;
            this._bthumbcommd = checkThumbC.Checked;
        }

        private void SaveExportMake()
        {
            // For example, if checked is stored and the box is cleared, unchecked is written. If
            // unchecked is stored and the box is cleared, nothing is written.
            bool bSetMake = checkExport.Checked;
            RegOperate regOpr = new RegOperate();
            string makeValue = regOpr.GetRegitemValue("makefile");
            // Only the checked-to-unchecked and unchecked-to-checked changes are written; any
            // other stored value is left as it is.
            if (makeValue.Equals("checked"))
            {
                if (!bSetMake)
                {
                    regOpr.SetRegitemValue("makefile", "unchecked", RegistryValueKind.String);
                }
            }
            if (makeValue.Equals("unchecked"))
            {
                if (bSetMake)
                {
                    regOpr.SetRegitemValue("makefile", "checked", RegistryValueKind.String);
                }
            }
        }


        /// <summary>
        /// Close raises FormClosing, which writes optioncfg.xml. The registry writes come first so
        /// both stores end up holding the same choice.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Stores the compiler choice and copies the thumb and VPI checkboxes, then stores the
            // makefile flag, before FormClosing saves optioncfg.xml.
            SaveCompilerSetting();
            SaveExportMake();

            Close();
        }

        /// <summary>
        /// Any selection change leaves edit mode, so a later Add appends instead of replacing. A
        /// double-click selects through its first click before pathList_DoubleClick runs, so Update
        /// mode set there is not undone.
        /// </summary>
        private void pathList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.buttonUpdate.Text = "Add";
            this.textOneItem.Clear();

            if (pathList.SelectedIndex != -1)
            {
                EnableButton(true);
            }
            else
            {
                EnableButton(false);
            }
        }

        private void buildPage_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keeps _outputpath equal to the box text on every change, whether typed, set by Browse or
        /// set by InitOutputPage.
        /// </summary>
        private void TextOutputPath_TextChanged(object sender, EventArgs e)
        {
            this._outputpath = this.TextOutputPath.Text;
        }

        private void ButtonOutPath_Click(object sender, EventArgs e)
        {
            FolderSel f = new FolderSel();
            if (f.ShowDialog() == DialogResult.OK)
            {
                if (f.FullPath != null)
                {
                    if (!IsExistInList(f.FullPath))
                    {
                        // Setting the text raises TextOutputPath_TextChanged, which stores the
                        // chosen folder in _outputpath.
                        this.TextOutputPath.Text = f.FullPath;
                    }
                }
            }
        }

        private void rbLib_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void bVPIChek_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// OK on the Directory tab: saves the registry and checkbox state like btnOK_Click, then
        /// closes, and the close writes optioncfg.xml.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            SaveCompilerSetting();
            SaveExportMake();
            this._bstyleVPI = this.bVPIChek.Checked;
            Close();
        }

        /// <summary>
        /// OK on the Output tab: same saving sequence as the other OK buttons, so the output path
        /// typed here is kept.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            SaveCompilerSetting();
            SaveExportMake();
            this._bstyleVPI = this.bVPIChek.Checked;
            Close();
        }

        /// <summary>
        /// Cancel on the Directory tab closes without the registry and checkbox saves. FormClosing
        /// still writes the path lists as edited.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Cancel on the Output tab: same effect as the other Cancel buttons, so the output path in
        /// the box is still written on close.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Either appends the typed text as a new entry or replaces the entry chosen by
        /// double-click, after checking that the folder exists relative to the project folder.
        /// </summary>
        private void buttonUpdate_Click(object sender, System.EventArgs e)
        {
            string projdir = Path.GetDirectoryName(this._projConfig);
            // Path.GetFullPath resolves a relative entry against the process current directory, so
            // that directory is set to the project folder first. The change stays in effect for
            // the whole process after this handler returns.
            Directory.SetCurrentDirectory(projdir);

            // The text is stored as typed. abspath serves only the existence check, so relative
            // entries stay relative to the project folder.
            string relativepath = this.textOneItem.Text;

            // Empty text is rejected before the path is resolved, because Path.GetFullPath throws
            // on an empty string.
            if (relativepath.Length < 1)
            {
                MessageBox.Show("Please input valid directory.");
                return;
            }
            // For example, with the project in D:\proj, the text ..\lib resolves to D:\lib for the
            // existence check, but ..\lib is what gets stored.
            string abspath = Path.GetFullPath(relativepath);
            if (!Directory.Exists(abspath))
            {
                MessageBox.Show("Please input valid directory.");
                return;
            }

            // The button caption doubles as the mode flag. Only a double-click on a list item sets
            // it to "Update", and every other list action resets it to "Add".
            if (this.buttonUpdate.Text.Equals("Add"))
            {
                // Unlike btnAdd_Click, this path does not call IsExistInList, so the same text can
                // be appended more than once.
                this.pathList.Items.Insert(this.pathList.Items.Count, relativepath);
                if (this.cbxInclude.SelectedIndex == 0)
                {
                    _includePath.Add(relativepath);
                }
                else
                {
                    _libPath.Add(relativepath);
                }
            }
            else
            {
                // Replaces the entry at the same index in both the visible list and the backing
                // list, so the two stay aligned.
                int index = this.pathList.SelectedIndex;
                if (index >= 0 && index < this.pathList.Items.Count)
                {
                    if (this.cbxInclude.SelectedIndex == 0)
                    {
                        _includePath[index] = relativepath;
                    }
                    else
                    {
                        _libPath[index] = relativepath;
					}
                }
                this.pathList.Items[pathList.SelectedIndex] = relativepath;
            }
        }

        private void pathList_DoubleClick(object sender, EventArgs e)
        {
            // Puts the Add/Update button in edit mode and loads the item text for editing. Update
            // then replaces the selected entry.
            this.buttonUpdate.Text = "Update";
            // Double-clicking empty space leaves no selection, so the mode reverts to Add and the
            // row buttons are disabled.
            int iSel = pathList.SelectedIndex;
            if (iSel != -1)
            {
                this.textOneItem.Text = pathList.Items[iSel].ToString();
                EnableButton(true);
            }
            else
            {
                this.buttonUpdate.Text = "Add";
                EnableButton(false);
            }
		}
    }
}
