// Stand-in for the CAD host's drawing API (not the real host). A design file is a text file with one
// element per non-blank line; a line starting with '#' is a non-graphical element.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bentley.Interop.MicroStationDGN
{
    public enum MsdMessageCenterPriority { msdMessageCenterPriorityInfo }

    public enum MsdStatusBarArea { msdStatusBarAreaLeft }

    public class Application
    {
        public Application(string activeDesignFile)
        {
            ActiveDesignFile = new DesignFile(activeDesignFile, true);
            MessageCenter = new MessageCenter();
        }

        public DesignFile ActiveDesignFile { get; private set; }
        public ModelReference ActiveModelReference { get { return ActiveDesignFile.DefaultModelReference; } }
        public MessageCenter MessageCenter { get; private set; }

        public DesignFile OpenDesignFileForProgram(string fileName, bool readOnly)
        {
            // readOnly is ignored here, where the host opens the file read-only when asked.
            return new DesignFile(fileName, false);
        }
    }

    public class DesignFile
    {
        private readonly bool active;

        internal DesignFile(string fileName, bool active)
        {
            FullName = Path.GetFullPath(fileName);
            this.active = active;
            DefaultModelReference = new ModelReference(this, File.ReadAllLines(FullName)
                .Where(line => line.Trim() != "").Select(line => new Element(line)));
        }

        public string FullName { get; private set; }
        public ModelReference DefaultModelReference { get; private set; }

        public void Save()
        {
            // as on Windows, a file marked read-only is not written, whoever runs the host
            if ((File.GetAttributes(FullName) & FileAttributes.ReadOnly) != 0)
                throw new UnauthorizedAccessException("Access to the path \"" + FullName + "\" is denied.");
            File.WriteAllLines(FullName, DefaultModelReference.Elements.Select(element => element.Text));
        }

        public void Close()
        {
            DefaultModelReference = null;
        }

        internal void Changed()
        {
            if (active)
                Save();
        }
    }

    public class ModelReference
    {
        private readonly DesignFile file;
        internal readonly List<Element> Elements;

        internal ModelReference(DesignFile file, IEnumerable<Element> elements)
        {
            this.file = file;
            Elements = elements.ToList();
        }

        /// <summary>
        /// Holds every element, '#' lines included, unlike the host's graphical cache, which leaves
        /// non-graphical elements out.
        /// </summary>
        public ElementCache GraphicalElementCache { get { return new ElementCache(Elements); } }

        public void CopyElement(Element element, CopyContext context)
        {
            Element copy = new Element(element.Text);
            Elements.Add(copy);
            try
            {
                file.Changed();
            }
            catch
            {
                // a copy that can't be written is not kept
                Elements.Remove(copy);
                throw;
            }
        }
    }

    public class ElementCache
    {
        private readonly List<Element> elements;

        internal ElementCache(List<Element> elements)
        {
            this.elements = elements;
        }

        public ElementEnumerator Scan(ElementScanCriteria criteria)
        {
            // The criteria are ignored and every element is returned, where the host filters by
            // them.
            return new ElementEnumerator(elements.ToArray());
        }
    }

    public class ElementEnumerator
    {
        private readonly Element[] elements;

        internal ElementEnumerator(Element[] elements)
        {
            this.elements = elements;
        }

        public Element[] BuildArrayFromContents()
        {
            return elements;
        }
    }

    public class Element
    {
        internal Element(string text)
        {
            Text = text;
        }

        internal string Text { get; private set; }
        public bool IsGraphical { get { return !Text.StartsWith("#"); } }
    }

    public class ElementScanCriteria
    {
    }

    public class ElementScanCriteriaClass : ElementScanCriteria
    {
    }

    public class CopyContext
    {
    }

    public class MessageCenter
    {
        public void AddMessage(string brief, string detailed, MsdMessageCenterPriority priority, bool openAlertBox)
        {
            Console.WriteLine("[" + priority + "] " + brief);
        }

        public void ShowTempMessage(MsdStatusBarArea area, string brief, string detailed)
        {
            Console.WriteLine("[" + area + "] " + brief);
        }
    }
}
