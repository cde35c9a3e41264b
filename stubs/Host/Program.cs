// Stand-in for the CAD host program (not the real host): opens the active design file, then carries out
// key-ins read from standard input on the UI thread until EXIT or the end of the input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Bentley.MicroStation;
using Bentley.MicroStation.InteropServices;

namespace Host
{
    public static class Program
    {
        private static readonly List<Assembly> addIns = new List<Assembly>();

        [STAThread]
        public static void Main(string[] args)
        {
            Utilities.ComApp = new Bentley.Interop.MicroStationDGN.Application(args[0]);
            var ui = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim().ToUpper() != "EXIT")
                    ui.Send(_ => Keyin(line), null);
                ui.Send(_ => System.Windows.Forms.Application.ExitThread(), null);
            }) { IsBackground = true }.Start();
            System.Windows.Forms.Application.Run();
        }

        public static void Keyin(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length >= 3 && words[0].ToUpper() == "MDL" && words[1].ToUpper() == "LOAD")
            {
                Assembly assembly = Assembly.LoadFrom(words[2]);
                addIns.Add(assembly);
                Type type = assembly.GetTypes().First(t => t.IsDefined(typeof(AddInAttribute), false));
                // Passes IntPtr.Zero as mdlDesc, where the host passes the loaded application's
                // descriptor.
                var addIn = (AddIn)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero }, null);
                addIn.Start(words.Skip(3).ToArray());
                return;
            }
            // The handler whose key-in matches the most leading words gets the rest of the line.
            MethodInfo best = null;
            int bestCount = 0;
            foreach (Assembly assembly in addIns)
            {
                var tree = assembly.GetTypes().Select(t => t.GetCustomAttribute<AddInAttribute>()).First(a => a != null).KeyinTree;
                foreach (XElement handler in XDocument.Load(assembly.GetManifestResourceStream(tree)).Descendants("KeyinHandler"))
                {
                    string[] keyin = handler.Attribute("Keyin").Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (keyin.Length > bestCount && keyin.Length <= words.Length
                        && keyin.Select(w => w.ToUpper()).SequenceEqual(words.Take(keyin.Length).Select(w => w.ToUpper())))
                    {
                        string function = handler.Attribute("Function").Value;
                        int dot = function.LastIndexOf('.');
                        best = assembly.GetType(function.Substring(0, dot)).GetMethod(function.Substring(dot + 1),
                            BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                        bestCount = keyin.Length;
                    }
                }
            }
            if (best == null)
                Console.WriteLine("Unknown key-in: " + line);
            else
                best.Invoke(null, new object[] { string.Join(" ", words.Skip(bestCount)) });
        }
    }
}
