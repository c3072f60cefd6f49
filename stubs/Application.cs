// Stand-in of AutoCAD's Autodesk.AutoCAD.ApplicationServices, its Core, Colors and Windows: the
// open documents, the COM application object, colours and the file dialogs of the command line.
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        internal Document(Database db)
        {
            Database = db;
            Editor = new Editor(db);
        }
        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;

        /// <summary>The stand-in has no screen: the string is shown on the console.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Console.WriteLine(command);
        }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Starts as null in this stub, whereas AutoCAD returns its COM application object.
        /// </summary>
        public static object AcadApplication { get; internal set; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; internal set; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByColor = 194, ByAci = 195 }

    public sealed class Color
    {
        private Color(ColorMethod method, short index, System.Drawing.Color rgb) { ColorMethod = method; ColorIndex = index; Rgb = rgb; }
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        internal System.Drawing.Color Rgb { get; }

        public static Color FromColor(System.Drawing.Color value) => new Color(ColorMethod.ByColor, 0, value);
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) => new Color(colorMethod, colorIndex, default(System.Drawing.Color));

        /// <summary>As the drawing file writes it: an index or r,g,b.</summary>
        public override string ToString() => ColorMethod == ColorMethod.ByColor ? $"{Rgb.R},{Rgb.G},{Rgb.B}" : ColorIndex.ToString();
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>Prints the title and reads a path from the console; a blank answer is Cancel.</summary>
    public class OpenFileDialog
    {
        [Flags] public enum OpenFileDialogFlags { DoNotTransferRemoteFiles = 1 }
        private readonly string title;
        /// <summary>
        /// Only the title is kept: defaultName, extension, dialogName and flags are ignored here,
        /// while AutoCAD's dialog uses them.
        /// </summary>
        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, OpenFileDialogFlags flags) { this.title = title; }
        public string Filename { get; private set; }
        public DialogResult ShowDialog() => FileDialog.Ask(title, f => Filename = f);
    }

    public class SaveFileDialog
    {
        [Flags] public enum SaveFileDialogFlags { DoNotTransferRemoteFiles = 1 }
        private readonly string title;
        /// <summary>
        /// As with the open dialog, only the title is kept and the other arguments are ignored.
        /// </summary>
        public SaveFileDialog(string title, string defaultName, string extension, string dialogName, SaveFileDialogFlags flags) { this.title = title; }
        public string Filename { get; private set; }
        public DialogResult ShowDialog() => FileDialog.Ask(title, f => Filename = f);
    }

    internal static class FileDialog
    {
        internal static DialogResult Ask(string title, Action<string> chosen)
        {
            Console.Write("\n" + title + ": ");
            string answer = (Console.In.ReadLine() ?? "").Trim();
            Console.WriteLine();
            if (answer.Length == 0) return DialogResult.Cancel;
            chosen(answer);
            return DialogResult.OK;
        }
    }
}
