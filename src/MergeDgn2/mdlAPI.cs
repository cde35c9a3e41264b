/*
 * Declares a P/Invoke binding to the native message-center output function exported by
 * stdmdlbltin.dll.
 */
using System;
using System.Runtime.InteropServices;

namespace MergeDgn2
{
    class MdlAPI
    {
        /// <summary>
        /// Both strings are marshaled with the default ANSI charset, and the native int result is
        /// returned as is.
        /// </summary>
        [DllImport("stdmdlbltin.dll", EntryPoint = "mdlOutput_messageCenter")]
        public static extern int mdlOutput_messageCenter(int messagePriority, string pBriefMessage, String pDetailedMessage, int openAlertBox);
    }
}
