using System.Windows.Forms;
using Xunit;

namespace MergeDgn2.Tests
{
    // Through the host stand-in's key-ins, as a user's run goes.
    public class StartTests
    {
        private static readonly string load = "MDL LOAD " + typeof(MergeDgnForm).Assembly.Location;

        public StartTests()
        {
            // Runs Stand's static setup so TEMP and ComApp are set before a key-in touches the
            // add-in.
            Stand.Start();
        }

        [Fact]
        public void Loading_the_addin_shows_the_Merge_Dgn_window()
        {
            Host.Program.Keyin(load);
            Assert.True(MergeDgnForm.MyMergeDgnForm.Visible);
        }

        [Fact]
        public void After_Close_the_MERGEDGN2_MERGE_keyin_shows_the_same_window_and_other_words_nothing()
        {
            Host.Program.Keyin(load);
            MergeDgnForm window = MergeDgnForm.MyMergeDgnForm;
            Stand.Find<Button>(window, "btn_Close").PerformClick();
            Assert.False(window.Visible);

            Host.Program.Keyin("mergedgn2 foo");
            Assert.False(window.Visible);

            Host.Program.Keyin("MERGEDGN2 MERGE");
            Assert.Same(window, MergeDgnForm.MyMergeDgnForm);
            Assert.True(window.Visible);
        }
    }
}
