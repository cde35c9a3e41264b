/*
 * Merges the graphical elements of every drawing file in user-chosen folders into the active
 * model, skipping the active file and logging each merged file. The add-in constructor stores
 * s_addin, which the shared form needs when it is first attached. The form loads its folder list
 * from a TEMP text file when it is constructed and writes the list back when Close hides it.
 * Control sizes are recorded on load and rescaled on resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bentley.MicroStation;
using Bentley.MicroStation.InteropServices;
using Bentley.MicroStation.WinForms;

namespace MergeDgn2
{
    [AddIn(KeyinTree = "MergeDgn2.commands.xml", MdlTaskID = "MERGEDGN2")]
    internal sealed class MyAddin : AddIn
    {
        /// <summary>
        /// MicroStation creates the add-in through this constructor, and s_addin must be set here
        /// because MyMergeDgnForm and MyNoModalForm attach their forms to it.
        /// </summary>
        private MyAddin (IntPtr mdlDesc) : base (mdlDesc)
        {
            s_addin = this;
        }

        protected override int Run(string[] commandLine)
        {
            AnalyzeCommand.Merge("");
            return 0;
        }

        public static MyAddin s_addin = null;
    }

    public partial class NoModalForm : Adapter
    {
        public static Bentley.Interop.MicroStationDGN.Application MsApp = Utilities.ComApp;
        /// <summary>
        /// Lazily creates the single form and attaches it. Closing only hides the form, so later
        /// calls return the same window with its folder list intact.
        /// </summary>
        public static NoModalForm MyNoModalForm
        {
            get
            {
                if (myNoModalForm == null)
                {

                    myNoModalForm = new NoModalForm();
                    myNoModalForm.AttachAsTopLevelForm(MyAddin.s_addin, false);
                }
                return NoModalForm.myNoModalForm;
            }
        }

        private static NoModalForm myNoModalForm = null;

        /// <summary>
        /// Holds the path of the file that stores the chosen folders, one per line, in the TEMP
        /// folder. The path is built once and cached.
        /// </summary>
        private static string PathSelTxtFullName
        {
            get
            {
                if (pathSelTxtFullName == null)
                {
                    pathSelTxtFullName = System.Environment.GetEnvironmentVariable("TEMP") + "\\MSTN_MergeDgn_UserSelPath2.txt";
                }
                return pathSelTxtFullName;
            }
        }
        private static string pathSelTxtFullName = null;

        public NoModalForm()
        {

            InitializeComponent();
            // With no control box and the system close blocked in WndProc, the Close button, which
            // saves the list, is the way to dismiss the form.
            this.ControlBox = false;

            lb_mergeFileFolder.Items.Clear();
            if (System.IO.File.Exists(PathSelTxtFullName))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(PathSelTxtFullName);
                // Any read error empties the list rather than leaving a partial one.
                try
                {
                    string sLine = sr.ReadLine();
                    // Reading stops at end of file or at the first blank line, so folders after a
                    // blank line are not loaded.
                    while (sLine != null && sLine.Trim() != "")
                    {
                        lb_mergeFileFolder.Items.Add(sLine);
                        sLine = sr.ReadLine();
                    }
                }
                catch (Exception) { lb_mergeFileFolder.Items.Clear(); }
                sr.Close();
            }
        }
        /// <summary>
        /// Hold the form width and height at load, which resize ratios divide by.
        /// </summary>
        float X;
        float Y;
        /// <summary>
        /// Records each control's original width, height, left, top and font size in its Tag as
        /// colon-separated text, recursing into child controls.
        /// </summary>
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                con.Tag = con.Width + ":" + con.Height + ":" + con.Left + ":" + con.Top + ":" + con.Font.Size;
                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }
        /// <summary>
        /// Rebuilds each control from the Tag written by setTag, which must run first. Widths and x
        /// positions scale by newx, while heights, y positions and font size scale by newy. For
        /// example, with newx 2 an 88-wide button becomes 176.
        /// </summary>
        private void setControls(float newx, float newy, Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                if (con.Tag == null) continue;
                string[] mytag = con.Tag.ToString().Split(new char[] { ':' });
                float a = Convert.ToSingle(mytag[0]) * newx;
                con.Width = (int)a;
                a = Convert.ToSingle(mytag[1]) * newy;
                con.Height = (int)a;
                a = Convert.ToSingle(mytag[2]) * newx;
                con.Left = (int)a;
                a = Convert.ToSingle(mytag[3]) * newy;
                con.Top = (int)a;
                Single currentSize = Convert.ToSingle(mytag[4]) * newy;
                con.Font = new Font(con.Font.Name, currentSize, con.Font.Style, con.Font.Unit);
                if (con.Controls.Count > 0)
                {
                    setControls(newx, newy, con);
                }
            }
        }

        private void btn_AddPath_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialogPathSel = new FolderBrowserDialog();
            folderBrowserDialogPathSel.Description = "Please choose file folder.";
            // When a folder is selected, the browser starts at that folder.
            if (lb_mergeFileFolder.SelectedIndex != -1)
            {
                folderBrowserDialogPathSel.SelectedPath = lb_mergeFileFolder.SelectedItem.ToString();
            }
            if (folderBrowserDialogPathSel.ShowDialog() == DialogResult.OK)
            {
                string sPath = folderBrowserDialogPathSel.SelectedPath;
                // The duplicate check compares exact strings, so the same folder in different
                // letter case is added again.
                if (!lb_mergeFileFolder.Items.Contains(sPath))
                {
                    lb_mergeFileFolder.Items.Add(sPath);
                }
                else
                {
                    MessageBox.Show("Path has been selected!", "Prompt!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void btn_Merge_Click(object sender, EventArgs e)
        {
            if (lb_mergeFileFolder.Items.Count == 0)
            {
                MessageBox.Show("Please choose some folders!", "Prompt!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                if (MessageBox.Show("This action will merge default model content of all DGN files in your selected folders into active model. Merged contents are not easy to separate from current content. Continue ?", "Warning!",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
                // Lower-casing both names makes the active-file skip case-insensitive, so
                // C:\Work\A.dgn matches c:\work\a.dgn.
                string curFileName = MsApp.ActiveDesignFile.FullName.ToLower();
                string desc = "";
                for (int i = 0; i < lb_mergeFileFolder.Items.Count; i++)
                {
                    string path = lb_mergeFileFolder.Items[i].ToString();
                    // A saved folder that is gone is skipped.
                    if (!System.IO.Directory.Exists(path))
                    { continue; }
                    // Only files directly inside each folder are taken; subfolders are not
                    // searched.
                    string[] files = System.IO.Directory.GetFiles(path, "*.dgn");
                    for (int j = 0; j < files.Length; j++)
                    {
                        if (curFileName == files[j].ToLower())
                        { continue; }
                        CopyElementToCurDgnFile(files[j]);
                        desc = string.Format("Merging \"{0}\" finished!", files[j]);
                        MsApp.MessageCenter.AddMessage(desc, desc, Bentley.Interop.MicroStationDGN.MsdMessageCenterPriority.msdMessageCenterPriorityInfo, false);

                    }
                }
                // This status bar message appears once after all folders are processed, even if no
                // file was merged.
                desc = "Merging finished!";
                MsApp.MessageCenter.ShowTempMessage(Bentley.Interop.MicroStationDGN.MsdStatusBarArea.msdStatusBarAreaLeft
                    , desc, desc);
            }
        }
        /// <summary>
        /// 将源文件中的图形（图元）拷贝到当前打开的文件中
        /// </summary>
        /// <param name="sourceFileFullName"></param>
        public static void CopyElementToCurDgnFile(string sourceFileFullName)
        {
            // Opens the source file, scans its default model's graphical element cache, copies
            // each graphical element into the active model and then closes the source.
            Bentley.Interop.MicroStationDGN.DesignFile df = MsApp.OpenDesignFileForProgram(sourceFileFullName, false);
            //NOTE:获得指定模型（按引用）的指定内容
            Bentley.Interop.MicroStationDGN.ElementEnumerator enumerator;
            Bentley.Interop.MicroStationDGN.ElementScanCriteria sc = new Bentley.Interop.MicroStationDGN.ElementScanCriteriaClass();
            enumerator = df.DefaultModelReference.GraphicalElementCache.Scan(sc);

            Bentley.Interop.MicroStationDGN.Element[] elements = enumerator.BuildArrayFromContents();
            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i].IsGraphical)
                {
                    MsApp.ActiveModelReference.CopyElement(elements[i], null);
                }
            }
            df.Close();
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // 0x112 is WM_SYSCOMMAND and 0xF060 is SC_CLOSE, so while close is true the system
            // close command, such as Alt+F4, is dropped.
            if (m.Msg == 0x112 && (int)m.WParam == 0xF060 && close)
                return;
            base.WndProc(ref m);
        }
        bool close = true;
        private void btn_Close_Click(object sender, EventArgs e)
        {
            // Overwrites the saved file with the current list. An empty list leaves an empty file,
            // which loads as no folders.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(PathSelTxtFullName);
            try
            {
                for (int i = 0; i < lb_mergeFileFolder.Items.Count; i++)
                {
                    sw.WriteLine(lb_mergeFileFolder.Items[i].ToString());
                }
                sw.Close();
            }
            catch (Exception)
            { }
            // Hides rather than closes the form, so the shared instance survives for the next
            // MyNoModalForm call.
            this.Hide();
        }

        private void btn_removePath_Click(object sender, EventArgs e)
        {
            // After removal, the same index stays selected, or the last item if the removed item
            // was last. For example, removing index 2 of 3 items leaves 2 items and selects index
            // 1.
            int selIndex = lb_mergeFileFolder.SelectedIndex;
            if (selIndex >= 0)
            {
                lb_mergeFileFolder.Items.RemoveAt(selIndex);
                if (lb_mergeFileFolder.Items.Count > 0)
                {
                    if (lb_mergeFileFolder.Items.Count - 1 >= selIndex)
                    {
                        lb_mergeFileFolder.SelectedIndex = selIndex;
                    }
                    else
                    {
                        lb_mergeFileFolder.SelectedIndex = lb_mergeFileFolder.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the list in memory only; the saved file changes only when Close is pressed.
        /// </summary>
        private void btn_removeAllPaths_Click(object sender, EventArgs e)
        {
            lb_mergeFileFolder.Items.Clear();
        }

        private void NoModalForm_Load(object sender, EventArgs e)
        {
            X = this.Width;
            Y = this.Height;
            setTag(this);
        }

        private void NoModalForm_Resize(object sender, EventArgs e)
        {
            // Ratios are taken against the size at load, not the previous size, so repeated
            // resizes do not compound rounding.
            float newx = (this.Width) / X;
            float newy = this.Height / Y;
            setControls(newx, newy, this);
        }
    }
}
