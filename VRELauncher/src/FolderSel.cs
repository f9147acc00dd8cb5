/*
 * Shows a folder picker dialog. A drive combo box chooses a root, the tree lists that drive's
 * directories, and the text box echoes the path of the node being visited. Each level of the tree
 * loads as nodes are selected or expanded. Node text holds the root's full name and then plain
 * folder names, so fixPath turns a node's FullPath into a usable path. The Select button is
 * enabled after a tree selection and disabled when focus goes to the text box or combo box, and
 * FullPath gives the chosen path or null.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace VRELauncher
{
    public partial class FolderSel : Form
    {
        /// <summary>
        /// Directory of the node last expanded or about to be selected. FullPath returns null while
        /// it is null or no longer exists, and Cancel clears it.
        /// </summary>
        private DirectoryInfo folder;
        // The last node selected; under Mono the tree forgets its selection once the dialog closes.
        private TreeNode selectedNode;

        public FolderSel()
        {
            InitializeComponent();
            // Paths are joined with this system's separator, "\" on Windows.
            tvFolder.PathSeparator = Path.DirectorySeparatorChar.ToString();
            // Must run before InitTreeview, which reads the combo box's selected item. Setting the
            // index there also raises SelectedIndexChanged, which fills the tree.
            InitializeDriverCombox();
            InitTreeview();
            // Stays disabled until a node is selected in the tree (see tvFolder_AfterSelect).
            btnSelect.Enabled = false;
        }

        /// <summary>
        /// Initializes driver combox. get driver status and add to the combox
        /// </summary>
        void InitializeDriverCombox()
        {
            string[] drives = Directory.GetLogicalDrives();
            cbxDriver.BeginUpdate();
            cbxDriver.Items.Clear();
            foreach (string  drive in drives)
            {
                // Drops the trailing separator, so "C:\" becomes "C:" and a Unix root "/" becomes
                // an empty name. InitTreeview and the index handler add the separator back, giving
                // "C:\" or "/".
                string strname = drive.TrimEnd(Path.DirectorySeparatorChar);
                cbxDriver.Items.Add(new ImageComboxItem(0, strname));
            }
            cbxDriver.EndUpdate();
            // Picks the first drive, so the drive list must not be empty for this index to be
            // valid.
            cbxDriver.SelectedIndex = 0;
        }

        void InitTreeview()
        {
            string drive = cbxDriver.SelectedItem.ToString();
            FillTree(drive + tvFolder.PathSeparator);
        }

        /// <summary>
        /// Replaces the whole tree with one root node named by the directory's full name, then
        /// loads two levels under it. If the folder does not exist, the tree is left empty.
        /// </summary>
        private void FillTree(string folderName)
        {
            tvFolder.BeginUpdate();
            tvFolder.Nodes.Clear();
            DirectoryInfo rootdir = new DirectoryInfo(folderName);
            if (rootdir.Exists)
            {
                System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(rootdir.FullName);
                tvFolder.Nodes.Add(node);
                GetSubDirs(node);
            }
            tvFolder.EndUpdate();
        }

        /// <summary>
        /// Loads the children of parent and one level below them, so each visible child already
        /// shows whether it can expand. Nodes that already have children are not read again. An
        /// unreadable child shows no children, and its siblings still load; an unreadable parent
        /// stops loading and keeps the nodes added so far.
        /// </summary>
        private void GetSubDirs(TreeNode parent)
        {
            tvFolder.BeginUpdate();
            try
            {
                if (parent.Nodes.Count == 0)
                {
                    DirectoryInfo fold = new DirectoryInfo(fixPath(parent));
                    DirectoryInfo[] subdirs = fold.GetDirectories();
                    foreach (DirectoryInfo dir in subdirs)
                    {
                        TreeNode node = new TreeNode(dir.Name);
                        parent.Nodes.Add(node);
                    }
                }

                foreach (TreeNode node in parent.Nodes)
                {
                    if (node.Nodes.Count == 0)
                    {
                        try
                        {
                            DirectoryInfo fold = new DirectoryInfo(fixPath(node));
                            DirectoryInfo[] subdirs = fold.GetDirectories();
                            foreach (DirectoryInfo dir in subdirs)
                            {
                                TreeNode subnode = new TreeNode(dir.Name);
                                node.Nodes.Add(subnode);
                            }
                        }
                        catch (Exception error)
                        {
                            error.ToString();
                        }
                    }
                }
            }
            catch (Exception error)
            {
                error.ToString();
            }
            tvFolder.EndUpdate();
        }

        private string fixPath(TreeNode node)
        {
            string fold = "";
            try
            {
                fold = node.FullPath;
                // The root's text already ends in a separator, so its children's FullPath holds a
                // doubled one. For example, "C:\" joined with "Windows" gives "C:" followed by two
                // separators, found at index 2; removing one leaves "C:\Windows".
                int index = fold.IndexOf(tvFolder.PathSeparator + tvFolder.PathSeparator);
                // Where the root is "/", the doubled pair stands at the start.
                if (index > 1 || (index == 0 && tvFolder.PathSeparator == "/"))
                {
                    fold = fold.Remove(index, 1);
                }
            }
            catch (System.Exception)
            {
                // Any failure yields an empty path rather than an exception.
                return "";
            }
            return fold;

        }

        public string FullPath
        {
            get
            {
                // A path is returned only when a node has been selected and the last visited
                // directory still exists. The path itself comes from selectedNode.
                if ((folder == null) || (!folder.Exists) || (selectedNode == null))
                {
                    return null;
                }

                return fixPath(selectedNode);
            }
        }

        
        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets the code that showed the dialog see OK and
            // then read FullPath.
            DialogResult = DialogResult.OK;
            
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clearing folder makes FullPath return null after Cancel.
            folder = null;
            this.Close();
        }

        private void tvFolder_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Loading the grandchildren here lets the nodes about to be shown display expand
            // markers.
            GetSubDirs(e.Node);
            txtDirName.Text = fixPath(e.Node);
            folder = new DirectoryInfo(fixPath(e.Node));
        }

        private void tvFolder_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            GetSubDirs(e.Node);
            txtDirName.Text = fixPath(e.Node);
            folder = new DirectoryInfo(fixPath(e.Node));
        }

        private void cbxDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            string drive = cbxDriver.SelectedItem.ToString();
            // Switching drives rebuilds the tree from the new root and resets the text box to that
            // root.
            txtDirName.Text = drive + tvFolder.PathSeparator;
            FillTree(drive + tvFolder.PathSeparator);
        }

        private void tvFolder_AfterSelect(object sender, TreeViewEventArgs e)
        {
            selectedNode = e.Node;
            btnSelect.Enabled = true;
        }

        private void tvFolder_Leave(object sender, EventArgs e)
        {
        }

        private void tvFolder_Enter(object sender, EventArgs e)
        {
            // Re-enables Select only if the tree still holds a selection, undoing the disabling
            // done when focus went to the text box or combo box.
            if (tvFolder.SelectedNode != null)
            {
                btnSelect.Enabled = true;
            }

        }

        private void txtDirName_Enter(object sender, EventArgs e)
        {
            btnSelect.Enabled = false;
        }

        private void cbxDriver_Enter(object sender, EventArgs e)
        {
            btnSelect.Enabled = false;
        }

    }


}
