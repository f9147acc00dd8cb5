namespace VRELauncher
{
    partial class FolderSel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderSel));
            this.label1 = new System.Windows.Forms.Label();
            this.txtDirName = new System.Windows.Forms.TextBox();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tvFolder = new System.Windows.Forms.TreeView();
            this.imgListTree = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.imgCombox = new System.Windows.Forms.ImageList(this.components);
            this.DirectoryHelp = new System.Windows.Forms.HelpProvider();
            this.cbxDriver = new ImageCombox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Directory &name:";
            // 
            // txtDirName
            // 
            this.DirectoryHelp.SetHelpString(this.txtDirName, "Show the directory name");
            this.txtDirName.Location = new System.Drawing.Point(28, 62);
            this.txtDirName.Name = "txtDirName";
            this.DirectoryHelp.SetShowHelp(this.txtDirName, true);
            this.txtDirName.Size = new System.Drawing.Size(234, 20);
            this.txtDirName.TabIndex = 1;
            this.txtDirName.Enter += new System.EventHandler(this.txtDirName_Enter);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(314, 27);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 25);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "&Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(314, 75);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tvFolder
            // 
            this.DirectoryHelp.SetHelpString(this.tvFolder, "Select the directory path");
            this.tvFolder.ImageIndex = 0;
            this.tvFolder.ImageList = this.imgListTree;
            this.tvFolder.Location = new System.Drawing.Point(28, 105);
            this.tvFolder.Name = "tvFolder";
            this.tvFolder.SelectedImageIndex = 0;
            this.DirectoryHelp.SetShowHelp(this.tvFolder, true);
            this.tvFolder.Size = new System.Drawing.Size(234, 142);
            this.tvFolder.TabIndex = 4;
            this.tvFolder.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvFolder_BeforeExpand);
            this.tvFolder.Enter += new System.EventHandler(this.tvFolder_Enter);
            this.tvFolder.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFolder_AfterSelect);
            this.tvFolder.Leave += new System.EventHandler(this.tvFolder_Leave);
            this.tvFolder.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvFolder_BeforeSelect);
            // 
            // imgListTree
            // 
            this.imgListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListTree.ImageStream")));
            this.imgListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListTree.Images.SetKeyName(0, "folder.bmp");
            this.imgListTree.Images.SetKeyName(1, "driver.bmp");
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 271);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Dri&vers:";
            // 
            // imgCombox
            // 
            this.imgCombox.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgCombox.ImageStream")));
            this.imgCombox.TransparentColor = System.Drawing.Color.Transparent;
            this.imgCombox.Images.SetKeyName(0, "driver.bmp");
            // 
            // cbxDriver
            // 
            this.cbxDriver.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbxDriver.FormattingEnabled = true;
            this.DirectoryHelp.SetHelpString(this.cbxDriver, "Select drivers");
            this.cbxDriver.Imagelist = this.imgCombox;
            this.cbxDriver.Location = new System.Drawing.Point(28, 303);
            this.cbxDriver.Name = "cbxDriver";
            this.DirectoryHelp.SetShowHelp(this.cbxDriver, true);
            this.cbxDriver.Size = new System.Drawing.Size(234, 21);
            this.cbxDriver.TabIndex = 6;
            this.cbxDriver.SelectedIndexChanged += new System.EventHandler(this.cbxDriver_SelectedIndexChanged);
            this.cbxDriver.Enter += new System.EventHandler(this.cbxDriver_Enter);
            // 
            // FolderSel
            // 
            this.AcceptButton = this.btnSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(416, 353);
            this.Controls.Add(this.cbxDriver);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tvFolder);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.txtDirName);
            this.Controls.Add(this.label1);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FolderSel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Choose Directory";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtDirName;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TreeView tvFolder;
        private System.Windows.Forms.ImageList imgListTree;
        private System.Windows.Forms.Label label2;
        private ImageCombox cbxDriver;
        private System.Windows.Forms.ImageList imgCombox;
        private System.Windows.Forms.HelpProvider DirectoryHelp;
    }
}
