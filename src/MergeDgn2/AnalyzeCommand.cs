using System;
using Bentley.Interop.MicroStationDGN;
using Bentley.MicroStation.InteropServices;
using System.Windows.Forms;

namespace MergeDgn2
{
    /// <summary>
    /// This class holds commands for Merge dgn.
    /// There is only one command called 'Merge'
    /// </summary>
    class AnalyzeCommand
    {
        public static Bentley.Interop.MicroStationDGN.Application MsApp = Bentley.MicroStation.
            InteropServices.Utilities.ComApp;

        public static void Analyze(string unparsed)
        {
            switch (unparsed.ToLower())
            {
                case "merge":
                    Merge("");
                    break;
            }
        }

        public static void Merge(string unparsed)
        {
            MergeDgnForm.MyMergeDgnForm.Show();
            
        }
    }
}
