using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;


using Bentley.MicroStation.WinForms;
using Bentley.Interop.MicroStationDGN;
using Bentley.MicroStation;
using Bentley.MicroStation.InteropServices;

namespace MergeDgn2
{
    public class MergeDgnForm : Adapter
    {
        //Columnwidth of Column Path and Column DestinationDgnfile of dgv_pathDestDgnFile     
        private int dgvColumnWidth1;
        private int dgvColumnWidth2;

        //list item containing target dgn'f name in dgv_pathDestDgnFile's target-dgn-file combobox
        private List<string> listDgvComboxCellItem;

        //list item containing last selected dgn'f name in dgv_pathDestDgnFile's path-and-target-dgn-file-pair combobox
        private List<int> listComboboxPreSelIndex;

        //list item containing user-selected <path and targetdgnfile> pair
        private List<Pair<string, string>> listUserSelDestDgnFile;
        public List<Pair<string, string>> ListUserSelDestDgnFile
        {
            get { return listUserSelDestDgnFile; }
            set { listUserSelDestDgnFile = value; }
        } 

        //design file  application object to control MicroStation
        public static Bentley.Interop.MicroStationDGN.Application MsApp = Utilities.ComApp;

        //the <path and targetdgnfile> pair user selected last time
        public Pair<string,string> pathDestDgnFileList;

        //the form's original width and height
        private float X;
        private float Y;

        //the single instance of MergeDgnForm
        private static MergeDgnForm myMergeDgnForm;
        public static MergeDgnForm MyMergeDgnForm
        {
            get
            {
                if (myMergeDgnForm == null)
                {
                    myMergeDgnForm = new MergeDgnForm();
                    //Open form as a topmost form
                    myMergeDgnForm.AttachAsTopLevelForm(MyAddin.s_addin, false);
                }
                return myMergeDgnForm;
            }
        }

        //save last path and file name selected by user
        private static string pathSelTxtFullName;
        private static string PathSelTxtFullName
        {
            get
            {
                if (pathSelTxtFullName == null)
                {
                    pathSelTxtFullName = System.Environment.GetEnvironmentVariable("TEMP") + "\\MSTN_MergeDgn_UserSelPath.txt";
                }
                return pathSelTxtFullName;
            }
        }

        //save last path and file name when user open a folder or a file when user use a browse window
        private static string initialOpenTxtFullName;
        private static string InitialOpenTxtFullName
        {
            get
            {
                if (initialOpenTxtFullName == null)
                {
                    initialOpenTxtFullName = System.Environment.GetEnvironmentVariable("TEMP") + "\\MSTN_MergeDgn_UserOpenPath.txt";
                }
                return initialOpenTxtFullName;
            }
        }

        //get the last path and filename user used
        private static string InitialFileName
        {
            get
            {
                string parentDirectInTxt=null;
                if (File.Exists(InitialOpenTxtFullName))
                {
                    StreamReader readInitialOpenTxt = new StreamReader(InitialOpenTxtFullName);
                    parentDirectInTxt=readInitialOpenTxt.ReadLine();
                    if (parentDirectInTxt == null || !File.Exists(parentDirectInTxt))
                    {
                        parentDirectInTxt = "C:\\";
                    }
                    else
                    {
                        //the browse window starts in the folder of that file
                        parentDirectInTxt = System.IO.Path.GetDirectoryName(parentDirectInTxt);
                    }
                    readInitialOpenTxt.Close();
                }
                return parentDirectInTxt;
            }
            set
            {
                StreamWriter writeInitialOpenTxt = new StreamWriter(InitialOpenTxtFullName);
                writeInitialOpenTxt.WriteLine(value);
                writeInitialOpenTxt.Close();
            }
        }

        public MergeDgnForm()
        {
            InitializeComponent();
            //under Mono a binding context created later rebinds the grid and moves the current cell to the first row
            BindingContext = new BindingContext();
            dgvColumnWidth1 = Path.Width;
            dgvColumnWidth2 = DestinationDgnFile.Width;
            //remove the original close button("frmacc" cdk dotnetsample for reference).
            base.ControlBox = false;

            //create three new objects
            pathDestDgnFileList = null;
            listUserSelDestDgnFile = new List<Pair<string, string>>();
            listDgvComboxCellItem = new List<string>();
            {
                //create two tempary list to store columns value of dgv_pathDestDgnFile in config text
                List<string> pathList = new List<string>();
                List<string> destlinkdgnfileList = new List<string>();

                //create a list object to store dgv_pathDestDgnFile TargetDgnFile combobox's serial numbers different from each other
                listComboboxPreSelIndex = new List<int>();

                //add "..." into comoboxItem list of TargetDgnFile column of dgv_pathDestDgnFile
                listDgvComboxCellItem.Add("...");

                //read the last path and corresponding users selected filename from the tempary file, add them to the Dgv.
                if (File.Exists(PathSelTxtFullName))
                {
                    StreamReader readPathSelTxt = new StreamReader(PathSelTxtFullName);
                    try
                    {
                        string strLine = readPathSelTxt.ReadLine();
                        while (strLine != null && strLine.Trim() != "")
                        {
                            string[] splits = strLine.Split(',');
                            string pathInList = splits[0];
                            string destlinkdgnfileInList = splits[1];
                            pathList.Add(pathInList);
                            destlinkdgnfileList.Add(destlinkdgnfileInList);
                            //Add the userSelected files's names which do not exist in the combox's items.
                            if (!listDgvComboxCellItem.Contains(destlinkdgnfileInList))
                            {
                                //"..." is added at last.
                                listDgvComboxCellItem.Insert(listDgvComboxCellItem.Count - 1, destlinkdgnfileInList);
                            }
                            strLine = readPathSelTxt.ReadLine();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    readPathSelTxt.Close();
                }

                //Add the last userSelected file names's all items to combox's items
                for (int i = 0; i < listDgvComboxCellItem.Count; i++)
                {
                    DestinationDgnFile.Items.Add(listDgvComboxCellItem[i]);
                }

                //last time user selected path and the corresponding file names(last time user didn't closed this form)
                for (int i = 0; i < pathList.Count; i++)
                {
                    dgv_pathDestDgnFile.Rows.Add();
                    dgv_pathDestDgnFile.Rows[i].Cells[0].Value = pathList[i];
                    dgv_pathDestDgnFile.Rows[i].Cells[1].Value = destlinkdgnfileList[i];
                    //Every line of the combox's serial number
                    listComboboxPreSelIndex.Add(listDgvComboxCellItem.IndexOf(destlinkdgnfileList[i]));
                }
            }
        }
        /***************************************************************
         * 方法名：setTag
         * 功　能：设置需要进行响应的窗口上控件的大小和位置信息，它调用了本类中的递归方法
         * 参　数：cons 控件对象
         * 返回值：无
        *************************************************************/
        private void setTag(Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                con.Tag = con.Width + ":" + con.Height + ":" + con.Left + ":" + con.Top + ":" + con.Font.Size;
                if (con.Controls.Count > 0)
                    setTag(con);
            }
        }
        /***************************************************************
         * 方法名：setControls
         * 功　能：响应窗体Resize事件并根据需要调整界面中元素以保证界面整洁性
         * 参　数：
         * newx 为当前窗口宽度和设计时的宽度比例, newy为当前窗口高度和设计时高度比例
         * cons 为当前对象的容器
         * 返回值：无
        *************************************************************/
        private bool ifFormResize=false;
        private bool ifCombinationExist = false;
        private void setControls(float newx, float newy, Control cons)
        {
            foreach (Control con in cons.Controls)
            {
                if (con.Tag == null) continue;
                string[] mytag = con.Tag.ToString().Split(':');
                float a = Convert.ToSingle(mytag[0]) * newx;
                con.Width = (int)a;
                a = Convert.ToSingle(mytag[1]) * newy;
                con.Height = (int)(a);
                a = Convert.ToSingle(mytag[2]) * newx;
                con.Left = (int)(a);
                a = Convert.ToSingle(mytag[3]) * newy;
                con.Top = (int)a;
                float f = Convert.ToSingle(mytag[4]) * newy;
                con.Font = new System.Drawing.Font(con.Font.Name, f, con.Font.Style, con.Font.Unit);

                //if the control needed to be edited is DataGridview
                if (con.Name == "dgv_pathDestDgnFile")
                {
                    a = dgvColumnWidth1 * newx;
                    ifFormResize = true;
                    Path.Width = (int)(a);
                    a = dgvColumnWidth2 * newx;
                    ifFormResize = true;
                    DestinationDgnFile.Width = (int)(a);
                }
                if (con.Controls.Count > 0)
                {
                    setControls(newx, newy, con);
                }
            }
        }
        /****************************************************************
         * 方法名：MergeDgnForm_Load
         * 功　能：窗口load事件 响应记录窗口大小
         * 参　数：sender
         * e
         * 返回值：无
        *****************************************************************/

        private void MergeDgnForm_Load(object sender, EventArgs e)
        {
            X = this.Width;
            Y = this.Height;
            //the form is at its recorded size now; a resize before load left the ratios unusable
            newx = 1;
            newy = 1;
            setTag(this);
        }
               
        /**************************************************************
         * 方法名：MergeDgnForm_Resize
         * 功　能：窗体Resize事件响应
         * 参　数：sender
         * 		　e
         * 返回值：无
        ***************************************************************/
        float newx ;
        float newy;
        private void MergeDgnForm_Resize(object sender, EventArgs e)
        {
            newx = (this.Width) / X;
            newy = (this.Height) / Y;
            ifFormResize = true;
            setControls(newx, newy, this);
            ifFormResize = false;
        }
        /**************************************************************
         * 方法名：dgv_pathDestDgnFile_ColumnWidthChanged
         * 功　能：Event(Column's Width Changed) handler
         * 参　数：sender,e
         * 返回值：无
        ***************************************************************/
        private void dgv_pathDestDgnFile_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!ifFormResize)
            {
                dgvColumnWidth1 = (int)(Path.Width / newx);
                dgvColumnWidth2 = (int)(DestinationDgnFile.Width / newx);
            }
        }
        /**************************************************************
        * 方法名： btn_AddPath_Click
        * 功    能：Event Handler
        * 参    数：sender, e
        * 返 回 值：无
       ***************************************************************/
        private void btn_AddPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialogPathSel = new FolderBrowserDialog();
            folderBrowserDialogPathSel.Description = "Please choose file folder.";
            if (dgv_pathDestDgnFile.SelectedCells.Count > 0 && dgv_pathDestDgnFile.SelectedCells[0].ColumnIndex == 0 && Directory.Exists(dgv_pathDestDgnFile.SelectedCells[0].Value.ToString()))
            {
                folderBrowserDialogPathSel.SelectedPath = (dgv_pathDestDgnFile.SelectedCells[0].Value.ToString());
            }
            if (folderBrowserDialogPathSel.ShowDialog() == DialogResult.OK)
            {
                //add a line and edit the path
                string folderSelected = folderBrowserDialogPathSel.SelectedPath;
                dgv_pathDestDgnFile.Rows.Add();
                dgv_pathDestDgnFile.CurrentCell = dgv_pathDestDgnFile.Rows[dgv_pathDestDgnFile.Rows.Count - 1].Cells[0];
                dgv_pathDestDgnFile.CurrentCell.Value = folderSelected;
                listComboboxPreSelIndex.Add(-1);
                OpenFileDialog openFileDialogFileNameSel = new OpenFileDialog();
                openFileDialogFileNameSel.InitialDirectory = InitialFileName;
                openFileDialogFileNameSel.Filter = "MicroStation DGN Files|*.dgn|MicroStation Cell Libraries|*.cel|All Files|*.*";
                openFileDialogFileNameSel.RestoreDirectory = true;
                openFileDialogFileNameSel.FilterIndex = 1;
                //open a browse window letting user select the target file
                if (openFileDialogFileNameSel.ShowDialog() == DialogResult.OK)
                {
                    string selectedDestDgnFileName = openFileDialogFileNameSel.FileName;
                    InitialFileName = selectedDestDgnFileName;
                    //The selected file name exist in the combox'items.
                    if (listDgvComboxCellItem.Contains(selectedDestDgnFileName))
                    {
                        //Judge whether the combination already exists
                        string pathDetect = dgv_pathDestDgnFile.CurrentRow.Cells[0].Value.ToString();
                        ifCombinationExist = false;
                        //detect the path and the dgn file 
                        int detectLineIndex = 0;
                        for (detectLineIndex = 0; detectLineIndex < dgv_pathDestDgnFile.Rows.Count; detectLineIndex++)
                        {
                            //neglect the current line
                            if (detectLineIndex == dgv_pathDestDgnFile.CurrentRow.Index)
                            {
                                continue;
                            }
                            //detect the same path, whether the target file name is the same too.
                            if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[0].Value.ToString() == pathDetect)
                            {
                                if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[1].Value != null)
                                {
                                    if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[1].Value.ToString() == selectedDestDgnFileName)
                                    {
                                        //if the combination already exists ,then set the flag "true"
                                        ifCombinationExist = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (ifCombinationExist)
                        {
                            dgv_pathDestDgnFile.CurrentRow.Cells[1].Value = DestinationDgnFile.Items[DestinationDgnFile.Items.Count - 1];
                            listComboboxPreSelIndex[dgv_pathDestDgnFile.CurrentRow.Index] = DestinationDgnFile.Items.Count - 1;
                            dgv_pathDestDgnFile.CurrentCell = dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[0];
                            MessageBox.Show("Combination has been selected!", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            listComboboxPreSelIndex[dgv_pathDestDgnFile.CurrentRow.Index] = listDgvComboxCellItem.IndexOf(selectedDestDgnFileName);
                            dgv_pathDestDgnFile.CurrentRow.Cells[1].Value = selectedDestDgnFileName;
                        }
                    }
                    //The selected file name does not exist in the combox's items.
                    else
                    {
                        //index (before "...") of the item to be added into combox's item
                        int plusIndex = listDgvComboxCellItem.Count - 1;
                        listDgvComboxCellItem.Insert(plusIndex, selectedDestDgnFileName);
                        //add the selected file name into combox's item
                        DestinationDgnFile.Items.Insert(plusIndex, selectedDestDgnFileName);
                        dgv_pathDestDgnFile.CurrentRow.Cells[1].Value = DestinationDgnFile.Items[plusIndex];
                        listComboboxPreSelIndex[dgv_pathDestDgnFile.CurrentRow.Index] = plusIndex;
                    }
                }
                //user canceled file selection, set the line's target file to "...".
                else
                {
                    dgv_pathDestDgnFile.CurrentRow.Cells[1].Value = DestinationDgnFile.Items[DestinationDgnFile.Items.Count - 1];
                    listComboboxPreSelIndex[dgv_pathDestDgnFile.CurrentRow.Index] = DestinationDgnFile.Items.Count - 1;
                }

            }

        }

        /**************************************************************
        * 方法名： btn_Merge_Click
        * 功    能：Event Handler
        * 参    数：sender, e
        * 返 回 值：无
       ***************************************************************/
        private void btn_Merge_Click(object sender, EventArgs e)
        {
            //popup a warning dialog
            if (MessageBox.Show("This action will merge default model content of all DGN files in your selected folders into active model. Merged contents are not easy to separate from current content. Continue ?", "Warning!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }
            string mes = "";

            for (int lineIndex = 0; lineIndex < dgv_pathDestDgnFile.Rows.Count; lineIndex++)
            {
                string pathDGNsstr = dgv_pathDestDgnFile.Rows[lineIndex].Cells[0].Value.ToString();
                string targetFilesstr = dgv_pathDestDgnFile.Rows[lineIndex].Cells[1].Value.ToString();
                //judge whether the path and target file exists
                if (!Directory.Exists(pathDGNsstr) || !File.Exists(targetFilesstr))
                {
                    continue;
                }
                //search and store the full name string of all dgn files under the path
                string[] dgnFileArr = Directory.GetFiles(pathDGNsstr, "*.dgn");

                //all dgn files need to be  copy to target files in the dgv
                for (int dgnFileIndex = 0; dgnFileIndex < dgnFileArr.Length; dgnFileIndex++)
                {
                    //copy all elements to target files; a failure has been shown already
                    if (!CopyElementBetweenDgnFile(dgnFileArr[dgnFileIndex], targetFilesstr))
                    {
                        continue;
                    }
                    mes = string.Format("Merging \"{0}\" to \"{1}\" finished!", dgnFileArr[dgnFileIndex], targetFilesstr);
                    MsApp.MessageCenter.AddMessage(mes, mes, MsdMessageCenterPriority.msdMessageCenterPriorityInfo, false);
                }
            }
            mes = "Merging finished!";
            MsApp.MessageCenter.ShowTempMessage(MsdStatusBarArea.msdStatusBarAreaLeft, mes, mes);
        }

        /**************************************************************
         * 方法名： CopyElementBetweenDgnFile
         * 功    能：Copy all elements between two dgn files.
         * 参    数：sourceFileName, destFileName.
         * 返 回 值：false when an error was shown
        ***************************************************************/
        public static bool CopyElementBetweenDgnFile(String sourceFileFullName, String destFileFullName)
        {
            string sourcefileStr = sourceFileFullName.ToLower();
            string destfileStr = destFileFullName.ToLower();
            if (sourcefileStr == destfileStr)
            {
                return true;
            }
            bool merged = true;
            if (destfileStr == MsApp.ActiveDesignFile.FullName.ToLower())
            {
                //Copy other file's content to active file.
                merged = CopyElementToCurDgnFile(sourceFileFullName);
            }
            else
            {
                DesignFile destDgnFile = null;
                DesignFile sourceDgnFile = null;
                //open dgn file
                try
                {
                    destDgnFile = MsApp.OpenDesignFileForProgram(destFileFullName, false);
                    sourceDgnFile = MsApp.OpenDesignFileForProgram(sourceFileFullName, false);
                    //get source file's graphic elements
                    ElementScanCriteria sourceElemScanCriteria = new ElementScanCriteriaClass();
                    ElementEnumerator sourceElements = sourceDgnFile.DefaultModelReference.GraphicalElementCache.Scan(sourceElemScanCriteria);
                    Element[] sourceElementArr = sourceElements.BuildArrayFromContents();

                    //copy the graphical elements to the destination file
                    for (int sourceElementIndex = 0; sourceElementIndex < sourceElementArr.Length; sourceElementIndex++)
                    {
                        if (sourceElementArr[sourceElementIndex].IsGraphical)
                        {
                            try
                            {
                                destDgnFile.DefaultModelReference.CopyElement(sourceElementArr[sourceElementIndex], null);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                merged = false;
                                continue;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    merged = false;
                }
                //close file and save they
                try
                {
                    if (sourceDgnFile != null)
                    {
                        sourceDgnFile.Close();
                    }
                    if (destDgnFile != null)
                    {
                        try
                        {
                            destDgnFile.Save();
                        }
                        finally
                        {
                            destDgnFile.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    merged = false;
                }
            }
            return merged;
        }
        /**************************************************************
         * 方法名： CopyElementToCurDgnFile
         * 功    能：Copy one dgn all elements to active dgn file.
         * 参    数：sourceFileName.
         * 返 回 值：false when an error was shown
        ***************************************************************/
        public static bool CopyElementToCurDgnFile(String sourceFileFullName)
        {
            bool merged = true;
            DesignFile sourceDgnFile = null;
            try
            {
                sourceDgnFile = MsApp.OpenDesignFileForProgram(sourceFileFullName, false);
                ElementScanCriteria sourceElemScanCriteria = new ElementScanCriteriaClass();
                ElementEnumerator sourceElements = sourceDgnFile.DefaultModelReference.GraphicalElementCache.Scan(sourceElemScanCriteria);
                Element[] sourceElementArr = sourceElements.BuildArrayFromContents();
                for (int sourceElementIndex = 0; sourceElementIndex < sourceElementArr.Length; sourceElementIndex++)
                {
                    if (sourceElementArr[sourceElementIndex].IsGraphical)
                    {
                        try
                        {
                            MsApp.ActiveModelReference.CopyElement(sourceElementArr[sourceElementIndex], null);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                            merged = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                merged = false;
            }
            //close file
            try
            {
                if (sourceDgnFile != null)
                {
                    sourceDgnFile.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return merged;
        }
        /**************************************************************
         * 方法名： btn_Close_Click
         * 功    能：Event Handler
         * 参    数：sender, e
         * 返 回 值：无
        ***************************************************************/
        private void btn_Close_Click(object sender, EventArgs e)
        {
            //save last path and file name selected by user
            StreamWriter recdPath = new StreamWriter(PathSelTxtFullName);
            try
            {
                int line = dgv_pathDestDgnFile.Rows.Count;
                for (int lineIndex = 0; lineIndex < line; lineIndex++)
                {
                    string pathStr = dgv_pathDestDgnFile.Rows[lineIndex].Cells[0].Value.ToString();
                    string valueStr = dgv_pathDestDgnFile.Rows[lineIndex].Cells[1].Value.ToString();
                    recdPath.WriteLine(pathStr + "," + valueStr);
                }
            }
            catch (Exception ex)
            {
            }
            recdPath.Close();

            //Hide the Form
            Hide();
        }

        /**************************************************************
         * 方法名： btn_removePath_Click
         * 功    能：Event Handler
         * 参    数：sender, e
         * 返 回 值：无
        ***************************************************************/
        private void btn_removePath_Click(object sender, EventArgs e)
        {
            if (dgv_pathDestDgnFile.CurrentCell == null)
            {
                MessageBox.Show("Please select a line to delete.");
            }
            else
            {
                int lineIndex = dgv_pathDestDgnFile.CurrentCell.RowIndex;
                dgv_pathDestDgnFile.Rows.RemoveAt(lineIndex);
                listComboboxPreSelIndex.RemoveAt(lineIndex);
            }

        }
        /**************************************************************
        * 方法名： btn_removeAllPaths_Click
        * 功    能：Event Handler
        * 参    数：sender, e
        * 返 回 值：无
       ***************************************************************/
        private void btn_removeAllPaths_Click(object sender, EventArgs e)
        {
            dgv_pathDestDgnFile.Rows.Clear();
            listComboboxPreSelIndex.Clear();
        }



        /**************************************************************
         * 方法名： dgv_pathDestDgnFile_EditingControlShowing
         * 功    能：Event Handler
         * 参    数：sender, e
         * 返 回 值：void
        ***************************************************************/
        void dgv_pathDestDgnFile_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            string cellType = dgv.CurrentCell.GetType().Name;
            if (cellType == "DataGridViewComboBoxCell" && dgv.CurrentCell.RowIndex != -1)
            {
                (e.Control as ComboBox).SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
            }

        }


        /**************************************************************
         * 方法名： ComboBox_SelectedIndexChanged
         * 功    能：Event Handler
         * 参    数：sender, e
         * 返 回 值：无
        ***************************************************************/
        public void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            //the line being edited: a combination found below moves the current cell to another line
            int editLineIndex = dgv_pathDestDgnFile.CurrentRow.Index;
            combox.Leave -= new EventHandler(combox_Leave);
            combox.Leave += new EventHandler(combox_Leave);
            //a combination found by an earlier check must not count for this one
            ifCombinationExist = false;
            string selectedDestDgnFileName = combox.SelectedItem.ToString();
            //The item "..." had been selected, popup a browse window for file selection.
            if (selectedDestDgnFileName == "...")
            {
                OpenFileDialog openFileDialogFileNameSel = new OpenFileDialog();

                openFileDialogFileNameSel.InitialDirectory = InitialFileName;
                openFileDialogFileNameSel.Filter = "MicroStation DGN Files|*.dgn|MicroStation Cell Libraries|*.cel|All Files|*.*";
                openFileDialogFileNameSel.RestoreDirectory = true;
                openFileDialogFileNameSel.FilterIndex = 1;

                //open a browse window letting user select the target file
                if (openFileDialogFileNameSel.ShowDialog() == DialogResult.OK)
                {
                    selectedDestDgnFileName = openFileDialogFileNameSel.FileName;
                    InitialFileName = selectedDestDgnFileName;
                    //The selected file name exist in the combox'items.
                    if (listDgvComboxCellItem.Contains(selectedDestDgnFileName))
                    {
                        //Judge whether the combination already exists
                        string pathDetect = dgv_pathDestDgnFile.CurrentRow.Cells[0].Value.ToString();
                        //detect the path and the dgn file 
                        int detectLineIndex = 0;
                        for (detectLineIndex = 0; detectLineIndex < dgv_pathDestDgnFile.Rows.Count; detectLineIndex++)
                        {
                            //neglect the current path and file line
                            if (detectLineIndex == dgv_pathDestDgnFile.CurrentRow.Index)
                            {
                                continue;
                            }
                            //detect the same path, whether the target file name is the same too.
                            if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[0].Value.ToString() == pathDetect)
                            {
                                if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[1].Value != null)
                                {
                                    if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[1].Value.ToString() == selectedDestDgnFileName)
                                    {
                                        //if the combination already exists ,then set the flag "true"
                                        ifCombinationExist = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (ifCombinationExist)
                        {
                            dgv_pathDestDgnFile.CurrentRow.Cells[1].Value = DestinationDgnFile.Items[DestinationDgnFile.Items.Count - 1];
                            dgv_pathDestDgnFile.CurrentCell = dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[0];
                            MessageBox.Show("Combination has been selected!", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            combox.SelectedIndexChanged -= new EventHandler(this.ComboBox_SelectedIndexChanged);
                            combox.SelectedIndex = listDgvComboxCellItem.IndexOf(selectedDestDgnFileName);

                            combox.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
                        }
                    }
                    //The selected file name does not exist in the combox's items.
                    else
                    {
                        int plusIndex = 0;
                        //detached first: under Mono adding to the column's items also refills this combobox
                        combox.SelectedIndexChanged -= new EventHandler(this.ComboBox_SelectedIndexChanged);
                        if (!listDgvComboxCellItem.Contains(selectedDestDgnFileName))
                        {
                            //index (before "...") of the item to be added into combox's item
                            plusIndex = listDgvComboxCellItem.Count - 1;
                            listDgvComboxCellItem.Insert(plusIndex, selectedDestDgnFileName);
                            //add the selected file name into combox's item
                            DestinationDgnFile.Items.Insert(plusIndex, selectedDestDgnFileName);
                            combox.Items.Insert(plusIndex, selectedDestDgnFileName);
                        }
                        else
                        {
                            plusIndex = listDgvComboxCellItem.IndexOf(selectedDestDgnFileName);
                        }
                        combox.SelectedIndex = plusIndex;
                        combox.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
                    }
                }
                //user canceled file selection, change the combox sellected index to the last time value.
                else
                {
                    combox.SelectedIndexChanged -= new EventHandler(this.ComboBox_SelectedIndexChanged);
                    //restore the combox value to last selected value
                    combox.SelectedIndex = listComboboxPreSelIndex[dgv_pathDestDgnFile.CurrentRow.Index];

                    combox.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
                }
            }
            //The item selected is not "..."
            else
            {
                //Judge whether the combination already exists
                string pathDetect = dgv_pathDestDgnFile.CurrentRow.Cells[0].Value.ToString();
                //detect the path and the dgn file 
                int detectLineIndex = 0;
                for (detectLineIndex=0; detectLineIndex < dgv_pathDestDgnFile.Rows.Count; detectLineIndex++)
                {
                    //neglect the current path and file line
                    if (detectLineIndex == dgv_pathDestDgnFile.CurrentRow.Index)
                    {
                        continue;
                    }
                    //detect the same path, whether the target file name is the same too.
                    if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[0].Value.ToString() == pathDetect)
                    {
                        if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[1].Value != null)
                        {
                            if (dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[1].Value.ToString() == selectedDestDgnFileName)
                            {
                                //if the combination already exists ,then set the flag "true"
                                ifCombinationExist = true;
                                break;
                            }
                        }      
                    }
                }
                if (ifCombinationExist)
                {
                    combox.SelectedIndexChanged -= new EventHandler(this.ComboBox_SelectedIndexChanged);
                    combox.SelectedIndex = combox.Items.Count - 1;
                    combox.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
                    dgv_pathDestDgnFile.CurrentCell = dgv_pathDestDgnFile.Rows[detectLineIndex].Cells[0];
                    MessageBox.Show("Combination has been selected!", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
            listComboboxPreSelIndex[editLineIndex] = combox.SelectedIndex;
        }

        /**************************************************************
         * 方法名： combox_Leave
         * 功    能：detach the handler when the combobox loses focus
         * 参    数：sender, e
         * 返 回 值：无
        ***************************************************************/
        public void combox_Leave(Object sender, EventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            combox.SelectedIndexChanged -= new EventHandler(this.ComboBox_SelectedIndexChanged);
            ifCombinationExist = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btn_AddPath;
        private System.Windows.Forms.Button btn_Merge;
        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.Button btn_removePath;
        private System.Windows.Forms.Button btn_removeAllPaths;
        private System.Windows.Forms.DataGridView dgv_pathDestDgnFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn Path;
        private System.Windows.Forms.DataGridViewComboBoxColumn DestinationDgnFile;

        /**************************************************************
         * 方法名： InitializeComponent
         * 功    能：componment initialization
         * 参    数：
         * 返 回 值：无
        ***************************************************************/
        private void InitializeComponent()
        {
            this.btn_AddPath = new System.Windows.Forms.Button();
            this.btn_Merge = new System.Windows.Forms.Button();
            this.btn_Close = new System.Windows.Forms.Button();
            this.btn_removePath = new System.Windows.Forms.Button();
            this.btn_removeAllPaths = new System.Windows.Forms.Button();
            this.dgv_pathDestDgnFile = new System.Windows.Forms.DataGridView();
            this.Path = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestinationDgnFile = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_pathDestDgnFile)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_AddPath
            // 
            this.btn_AddPath.Location = new System.Drawing.Point(18, 369);
            this.btn_AddPath.Name = "btn_AddPath";
            this.btn_AddPath.Size = new System.Drawing.Size(150, 23);
            this.btn_AddPath.TabIndex = 1;
            this.btn_AddPath.Text = "Add a  path && dest file";
            this.btn_AddPath.UseVisualStyleBackColor = true;
            this.btn_AddPath.Click += new System.EventHandler(this.btn_AddPath_Click);
            // 
            // btn_Merge
            // 
            this.btn_Merge.Location = new System.Drawing.Point(18, 409);
            this.btn_Merge.Name = "btn_Merge";
            this.btn_Merge.Size = new System.Drawing.Size(75, 23);
            this.btn_Merge.TabIndex = 2;
            this.btn_Merge.Text = "Merge";
            this.btn_Merge.UseVisualStyleBackColor = true;
            this.btn_Merge.Click += new System.EventHandler(this.btn_Merge_Click);
            // 
            // btn_Close
            // 
            this.btn_Close.Location = new System.Drawing.Point(499, 409);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(75, 23);
            this.btn_Close.TabIndex = 3;
            this.btn_Close.Text = "Close";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // btn_removePath
            // 
            this.btn_removePath.Location = new System.Drawing.Point(247, 369);
            this.btn_removePath.Name = "btn_removePath";
            this.btn_removePath.Size = new System.Drawing.Size(103, 23);
            this.btn_removePath.TabIndex = 4;
            this.btn_removePath.Text = "Delete a line";
            this.btn_removePath.UseVisualStyleBackColor = true;
            this.btn_removePath.Click += new System.EventHandler(this.btn_removePath_Click);
            // 
            // btn_removeAllPaths
            // 
            this.btn_removeAllPaths.Location = new System.Drawing.Point(460, 369);
            this.btn_removeAllPaths.Name = "btn_removeAllPaths";
            this.btn_removeAllPaths.Size = new System.Drawing.Size(114, 23);
            this.btn_removeAllPaths.TabIndex = 5;
            this.btn_removeAllPaths.Text = "Delete all lines";
            this.btn_removeAllPaths.UseVisualStyleBackColor = true;
            this.btn_removeAllPaths.Click += new System.EventHandler(this.btn_removeAllPaths_Click);
            // 
            // dgv_pathDestDgnFile
            // 
            this.dgv_pathDestDgnFile.AllowUserToAddRows = false;
            this.dgv_pathDestDgnFile.AllowUserToDeleteRows = false;
            this.dgv_pathDestDgnFile.AllowUserToResizeRows = false;
            this.dgv_pathDestDgnFile.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_pathDestDgnFile.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Path,
            this.DestinationDgnFile});
            this.dgv_pathDestDgnFile.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_pathDestDgnFile.Location = new System.Drawing.Point(18, 12);
            this.dgv_pathDestDgnFile.MultiSelect = false;
            this.dgv_pathDestDgnFile.Name = "dgv_pathDestDgnFile";
            this.dgv_pathDestDgnFile.RowHeadersVisible = false;
            this.dgv_pathDestDgnFile.RowTemplate.Height = 30;
            this.dgv_pathDestDgnFile.Size = new System.Drawing.Size(556, 333);
            this.dgv_pathDestDgnFile.TabIndex = 6;
            this.dgv_pathDestDgnFile.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgv_pathDestDgnFile_ColumnWidthChanged);
            this.dgv_pathDestDgnFile.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_pathDestDgnFile_EditingControlShowing);
            // 
            // Path
            // 
            this.Path.HeaderText = "Path";
            this.Path.Name = "Path";
            this.Path.ReadOnly = true;
            this.Path.Width = 300;
            // 
            // DestinationDgnFile
            // 
            this.DestinationDgnFile.HeaderText = "Destination dgn file";
            this.DestinationDgnFile.Name = "DestinationDgnFile";
            this.DestinationDgnFile.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.DestinationDgnFile.Width = 250;
            // 
            // MergeDgnForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 458);
            this.Controls.Add(this.dgv_pathDestDgnFile);
            this.Controls.Add(this.btn_removeAllPaths);
            this.Controls.Add(this.btn_removePath);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.btn_Merge);
            this.Controls.Add(this.btn_AddPath);
            this.Name = "MergeDgnForm";
            this.Text = "Merge Dgn (version V8i.1.0)";
            this.Load += new System.EventHandler(this.MergeDgnForm_Load);
            this.Resize += new System.EventHandler(this.MergeDgnForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_pathDestDgnFile)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
