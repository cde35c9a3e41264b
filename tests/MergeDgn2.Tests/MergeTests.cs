/*
 * Checks that the older window's Merge reads its folders from MSTN_MergeDgn_UserSelPath2.txt under
 * TEMP, skips a missing folder and appends the other's elements to the active file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MergeDgn2.Tests
{
    public class MergeTests
    {
        [Fact]
        public void The_older_windows_Merge_skips_a_saved_folder_that_is_gone_and_merges_the_others_into_the_active_file()
        {
            string folder = Path.GetDirectoryName(Stand.Make("older/f/f1.dgn", "f1"));
            File.WriteAllLines(Path.Combine(Stand.Dir, "MSTN_MergeDgn_UserSelPath2.txt"), new[] { "/no/such/folder", folder });
            // The active file is shared, so only lines added after this count are checked.
            int activeCount = File.ReadAllLines(Stand.Active).Length;
            using (var form = new NoModalForm())
            {
                form.Show();
                Stand.Answer(() => Stand.Find<Button>(form, "btn_Merge").PerformClick(), Stand.Click("Yes"));
            }
            Assert.Equal(new[] { "f1" }, File.ReadAllLines(Stand.Active).Skip(activeCount));
        }
    }
}
