using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bentley.MicroStation.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MergeDgn2.Tests
{
    // Sets up what the host gives the add-in once per run: TEMP in a fresh folder and the stand-in's
    // Application, with an active design file, as ComApp.
    public static class Stand
    {
        public static readonly string Dir = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MergeDgn2.Tests", Guid.NewGuid().ToString())).FullName;
        public static readonly string Active = Make("active.dgn", "active element");
        public static readonly string SavedRows = System.IO.Path.Combine(Dir, "MSTN_MergeDgn_UserSelPath.txt");

        static Stand()
        {
            Environment.SetEnvironmentVariable("TEMP", Dir);
            Utilities.ComApp = new Bentley.Interop.MicroStationDGN.Application(Active);
        }

        // Called first by each test class, so that the host's part is set before the add-in is touched.
        public static void Start()
        {
        }

        // Writes a design file of the stand-in's text format under Dir and returns its full path.
        public static string Make(string name, params string[] elements)
        {
            string path = System.IO.Path.Combine(Dir, name);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllLines(path, elements);
            return path;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        // Runs the action and answers the modal dialogs it opens, in order, the way a user would: a
        // timer on the UI thread finds each new dialog window and acts on it; one more dialog is
        // cancelled and fails the test. Returns each message box's text.
        public static List<string> Answer(Action action, params Action<Form>[] answers)
        {
            var texts = new List<string>();
            var queue = new Queue<Action<Form>>(answers);
            var unexpected = DialogResult.None;
            var handled = Application.OpenForms.Cast<Form>().ToList();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !handled.Contains(f));
                    if (dialog == null)
                        return;
                    handled.Add(dialog);
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                        texts.Add((string)text.GetValue(dialog));
                    if (queue.Count > 0)
                        queue.Dequeue()(dialog);
                    else
                        unexpected = dialog.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                action();
            }
            Assert.Empty(queue);
            Assert.Equal(DialogResult.None, unexpected);
            return texts;
        }

        public static Action<Form> Click(string button)
        {
            return dialog => All(dialog).OfType<Button>()
                .First(b => b.Text.Replace("&", "") == button).PerformClick();
        }

        // Picks a folder in the folder browser, then OK.
        public static Action<Form> ChooseFolder(string path)
        {
            return dialog =>
            {
                ((FolderBrowserDialog)Field(dialog, "owner")).SelectedPath = path;
                Click("OK")(dialog);
            };
        }

        // Types a file name into the file browser, then Open.
        public static Action<Form> ChooseFile(string path)
        {
            return dialog =>
            {
                ((ComboBox)Field(Field(dialog, "owner"), "fileNameComboBox")).Text = path;
                Click("Open")(dialog);
            };
        }

        // The folder the file browser starts in.
        public static string StartFolder(Form dialog)
        {
            return ((FileDialog)Field(dialog, "owner")).InitialDirectory;
        }

        private static object Field(object target, string name)
        {
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    return field.GetValue(target);
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
