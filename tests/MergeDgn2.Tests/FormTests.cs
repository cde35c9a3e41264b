/*
 * Drives the Merge Dgn window through its buttons, grid and dialogs as a user would. It checks the
 * grid rows, the destination combobox items, the saved-rows file, the Message Center output and
 * the design files a merge writes. Each test builds fresh files X and Y and a folder A, then opens
 * the form through Open, which can seed the saved-rows file that the constructor deletes. Modal
 * dialogs are answered in order through Stand.Answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MergeDgn2.Tests
{
    // What the Merge Dgn window does, through its buttons and grid as a user works them.
    public class FormTests : IDisposable
    {
        private const string Warning = "Combination has been selected!";
        /// <summary>
        /// These field initializers are each test's first use of Stand, so its static setup of TEMP
        /// and ComApp runs before the form exists; folder A holds one graphical and one '#'
        /// element.
        /// </summary>
        private readonly string folderA = System.IO.Path.GetDirectoryName(Stand.Make("form/A/a1.dgn", "a1", "# level table"));
        private readonly string destX = Stand.Make("form/X.dgn", "x");
        private readonly string destY = Stand.Make("form/Y.dgn", "y");
        private MergeDgnForm form;
        private DataGridView grid;

        public FormTests()
        {
            // Each test starts without a saved-rows file, so the grid opens empty unless Open
            // writes one.
            File.Delete(Stand.SavedRows);
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private void Open(params string[] savedRows)
        {
            if (savedRows.Length > 0)
                File.WriteAllLines(Stand.SavedRows, savedRows);
            form = new MergeDgnForm();
            form.Show();
            grid = Stand.Find<DataGridView>(form, "dgv_pathDestDgnFile");
        }

        private string[] Rows()
        {
            // Reads each row as "path,destination", so a row without a chosen file shows "...".
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "," + r.Cells[1].Value).ToArray();
        }

        private string[] Items()
        {
            return ((DataGridViewComboBoxColumn)grid.Columns[1]).Items.Cast<string>().ToArray();
        }

        private void Click(string button)
        {
            Stand.Find<Button>(form, button).PerformClick();
        }

        // Clicks Merge, answers its dialogs and returns what the Message Center wrote.
        private string Merge(params Action<Form>[] answers)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Stand.Answer(() => Click("btn_Merge"), answers);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        // Picks an item in a row's destination combobox.
        private void Choose(int row, string item)
        {
            // Relies on the grid entering edit mode when the cell becomes current, so
            // EditingControl is that cell's ComboBox; setting SelectedIndex raises the events a
            // user's pick would.
            grid.CurrentCell = grid.Rows[row].Cells[1];
            var combobox = (ComboBox)grid.EditingControl;
            combobox.SelectedIndex = combobox.Items.IndexOf(item);
        }

        [Fact]
        public void Reload_brings_back_the_saved_rows_and_offers_each_destination_once_with_dots_last()
        {
            Open("A," + destX, "B," + destY, "C," + destX);
            Assert.Equal(new[] { "A," + destX, "B," + destY, "C," + destX }, Rows());
            // destX is in two rows but listed once, in first-seen order, with "..." last.
            Assert.Equal(new[] { destX, destY, "..." }, Items());
        }

        [Fact]
        public void Add_a_path_and_dest_file_adds_a_row_browsing_from_the_last_files_folder_and_cancelling_the_file_leaves_dots()
        {
            Open();
            // The form remembers the last chosen file here, under TEMP, and starts the file
            // browser in that file's folder.
            string lastFile = System.IO.Path.Combine(Stand.Dir, "MSTN_MergeDgn_UserOpenPath.txt");
            File.WriteAllLines(lastFile, new[] { destY });
            string start = null;
            Stand.Answer(() => Click("btn_AddPath"), Stand.ChooseFolder(folderA), dialog => { start = Stand.StartFolder(dialog); Stand.Click("Cancel")(dialog); });
            Assert.Equal(System.IO.Path.GetDirectoryName(destY), start);
            // Cancelling the file browser still adds the folder's row, with "..." as its
            // destination.
            Assert.Equal(new[] { folderA + ",..." }, Rows());

            Stand.Answer(() => Click("btn_AddPath"), Stand.ChooseFolder(folderA), Stand.ChooseFile(destX));
            Assert.Equal(new[] { folderA + ",...", folderA + "," + destX }, Rows());
            Assert.Equal(new[] { destX, "..." }, Items());
            // Choosing destX replaced destY as the remembered file.
            Assert.Equal(destX, File.ReadAllLines(lastFile)[0]);
        }

        [Fact]
        public void Adding_a_pair_already_listed_warns_and_leaves_dots_for_another_file_to_be_chosen()
        {
            Open(folderA + "," + destX, "B," + destY);
            var texts = Stand.Answer(() => Click("btn_AddPath"), Stand.ChooseFolder(folderA), Stand.ChooseFile(destX), Stand.Click("OK"));
            Assert.Equal(new[] { Warning }, texts);
            Assert.Equal(new[] { folderA + "," + destX, "B," + destY, folderA + ",..." }, Rows());

            // Answer with no answers fails the test if this pick opens any dialog; moving the
            // current cell afterwards commits the edit so Rows reads it.
            Stand.Answer(() => Choose(2, destY));
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Assert.Equal(new[] { folderA + "," + destX, "B," + destY, folderA + "," + destY }, Rows());
        }

        [Fact]
        public void A_rows_destination_changes_in_its_combobox_and_dots_browse_for_another()
        {
            Open("A," + destX, "B," + destY);
            Choose(0, destY);
            string destZ = Stand.Make("form/Z.dgn", "z");
            Stand.Answer(() => Choose(0, "..."), Stand.ChooseFile(destZ));
            Assert.Equal(new[] { destX, destY, destZ, "..." }, Items());
            // Cancelling leaves row 0 with destZ, its last choice, unlike the add button, which
            // leaves "...".
            Stand.Answer(() => Choose(0, "..."), Stand.Click("Cancel"));
            grid.CurrentCell = grid.Rows[1].Cells[0];
            Assert.Equal(new[] { "A," + destZ, "B," + destY }, Rows());
        }

        [Fact]
        public void Choosing_a_listed_pair_in_the_combobox_warns_and_leaves_dots_keeping_the_other_lines_choice()
        {
            Open("A," + destX, "A," + destY);
            // Row 1 taking destX would repeat row 0's pair A,destX, so the warning shows and row 1
            // falls back to "...".
            var texts = Stand.Answer(() => Choose(1, destX), Stand.Click("OK"));
            Assert.Equal(new[] { Warning }, texts);

            Stand.Answer(() => Choose(0, "..."), Stand.Click("Cancel"));
            grid.CurrentCell = grid.Rows[1].Cells[0];
            Assert.Equal(new[] { "A," + destX, "A,..." }, Rows());
        }

        [Fact]
        public void Delete_a_line_removes_the_current_row()
        {
            Open("A," + destX, "B," + destX, "C," + destX);
            grid.CurrentCell = grid.Rows[1].Cells[0];
            Click("btn_removePath");
            Assert.Equal(new[] { "A," + destX, "C," + destX }, Rows());
        }

        [Fact]
        public void Delete_all_lines_empties_the_grid_and_then_no_line_can_be_deleted()
        {
            Open("A," + destX, "B," + destX);
            Click("btn_removeAllPaths");
            Assert.Empty(Rows());
            // With no row left, the delete button shows a message instead.
            var texts = Stand.Answer(() => Click("btn_removePath"), Stand.Click("OK"));
            Assert.Equal(new[] { "Please select a line to delete." }, texts);
        }

        [Fact]
        public void Merge_copies_each_folders_files_into_its_destination_skipping_missing_rows_and_the_file_itself()
        {
            // Folder B holds two graphical elements and one '#' element, the row's own destination
            // file, and a .txt file.
            string folderB = System.IO.Path.GetDirectoryName(Stand.Make("form/B/b1.dgn", "b1", "# settings", "b2"));
            string destInB = Stand.Make("form/B/dest.dgn", "dest");
            Stand.Make("form/B/notes.txt", "not a design file");
            // The active file is shared by every test and grows with each merge into it, so only
            // lines added after this count are compared.
            int activeCount = File.ReadAllLines(Stand.Active).Length;
            Open(folderB + "," + destInB, folderA + "," + Stand.Active, "/no/such/folder," + destInB, folderB + ",/no/such.dgn");
            string output = Merge(Stand.Click("Yes"));
            // dest.dgn is not merged into itself, notes.txt is not read and "# settings" is left
            // out, so only b1 and b2 follow dest.
            Assert.Equal(new[] { "dest", "b1", "b2" }, File.ReadAllLines(destInB));
            Assert.Equal(new[] { "a1" }, File.ReadAllLines(Stand.Active).Skip(activeCount));
            Assert.Equal(4, output.Split('\n').Count(line => line.Contains("finished!")));
            Assert.Contains("Merging finished!", output);
        }

        [Fact]
        public void Merge_shows_a_file_it_cannot_open_save_or_copy_into_and_logs_no_finished_line_for_it()
        {
            string folderL = System.IO.Path.GetDirectoryName(Stand.Make("form/L/l1.dgn", "l1"));
            Stand.Make("form/L/l2.dgn", "l2");
            Open(folderL + "," + destX, folderA + "," + destY, folderL + "," + Stand.Active);
            string active = File.ReadAllText(Stand.Active);
            string output;
            File.SetAttributes(destY, FileAttributes.ReadOnly);
            File.SetAttributes(Stand.Active, FileAttributes.ReadOnly);
            try
            {
                using (new FileStream(System.IO.Path.Combine(folderL, "l1.dgn"), FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // One Yes to confirm, then one OK for each failure.
                    output = Merge(Stand.Click("Yes"), Stand.Click("OK"), Stand.Click("OK"), Stand.Click("OK"), Stand.Click("OK"));
                }
            }
            finally
            {
                // Reset even on failure, since later tests rewrite X and Y and merge into the
                // active file.
                File.SetAttributes(destY, FileAttributes.Normal);
                File.SetAttributes(Stand.Active, FileAttributes.Normal);
            }
            // Row 1 still copies l2 after l1 fails.
            Assert.Equal(new[] { "x", "l2" }, File.ReadAllLines(destX));
            Assert.Equal(new[] { "y" }, File.ReadAllLines(destY));
            Assert.Equal(active, File.ReadAllText(Stand.Active));
            string[] finished = output.Split('\n').Where(line => line.Contains("finished!")).ToArray();
            Assert.Equal(2, finished.Length);
            Assert.Contains("l2.dgn\" to \"" + destX, finished[0]);
        }

        [Fact]
        public void Merge_answered_No_does_nothing()
        {
            Open(folderA + "," + destX);
            Stand.Answer(() => Click("btn_Merge"), Stand.Click("No"));
            Assert.Equal(new[] { "x" }, File.ReadAllLines(destX));
        }

        [Fact]
        public void Close_saves_the_rows_and_hides_the_window()
        {
            Open("A," + destX);
            Stand.Answer(() => Click("btn_AddPath"), Stand.ChooseFolder(folderA), Stand.ChooseFile(destY));
            Click("btn_Close");
            Assert.False(form.Visible);
            Assert.Equal(new[] { "A," + destX, folderA + "," + destY }, File.ReadAllLines(Stand.SavedRows));
        }

        [Fact]
        public void Resize_scales_the_columns_and_keeps_a_width_the_user_dragged()
        {
            Open();
            int gridWidth = grid.Width;
            DataGridViewColumn path = grid.Columns[0];
            path.Width = 200;
            form.Width *= 2;
            // The grid follows the form within 2 pixels, and the dragged 200-pixel column scales
            // to about 400 rather than returning to its designed width.
            Assert.InRange(grid.Width, 2 * gridWidth - 2, 2 * gridWidth);
            Assert.InRange(path.Width, 398, 400);
        }
    }
}
