// Stand-in for the CAD host's add-in API (not the real host): only the members the add-in calls.
using System;
using System.Windows.Forms;

namespace Bentley.MicroStation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AddInAttribute : Attribute
    {
        public string KeyinTree { get; set; }
        public string MdlTaskID { get; set; }
    }

    public abstract class AddIn
    {
        protected AddIn(IntPtr mdlDesc)
        {
        }

        protected abstract int Run(string[] commandLine);

        internal int Start(string[] commandLine)
        {
            return Run(commandLine);
        }
    }
}

namespace Bentley.MicroStation.WinForms
{
    public class Adapter : Form
    {
        /// <summary>
        /// Empty in this stub; the host's Adapter attaches the form to its main window.
        /// </summary>
        public void AttachAsTopLevelForm(AddIn addIn, bool persistPosition)
        {
        }
    }
}

namespace Bentley.MicroStation.InteropServices
{
    public static class Utilities
    {
        public static Bentley.Interop.MicroStationDGN.Application ComApp { get; set; }
    }
}
