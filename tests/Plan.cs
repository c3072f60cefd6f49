using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AcadStandIn;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = System.Windows.Forms.Application;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GANIO.Tests
{
    /// <summary>Opens a drawing made in the test in the stand-in host, loads GANIO into it as
    /// acad.exe does, and runs its commands with the console answering their prompts.</summary>
    internal static class Plan
    {
        internal static Document Open(params string[] records)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, records);
            Document doc = Host.Open(path);
            Host.Load(typeof(GANIOCmds).Assembly);
            return doc;
        }

        /// <summary>Runs a command, each answer read by one prompt; returns what it printed.</summary>
        internal static string Run(string command, params string[] answers)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", answers) + "\n"));
            Console.SetOut(output);
            try
            {
                Assert.True(Host.Execute(command), command + " is registered");
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        internal static List<Entity> Entities(Document doc)
        {
            var space = (BlockTableRecord)doc.Database.CurrentSpaceId.GetObject(OpenMode.ForRead);
            return space.Cast<ObjectId>().Select(id => (Entity)id.GetObject(OpenMode.ForRead)).ToList();
        }

        /// <summary>The lines on a layer as "x1,y1 x2,y2", in drawing order.</summary>
        internal static List<string> Lines(Document doc, string layer) => Entities(doc).OfType<Line>()
            .Where(l => l.Layer == layer)
            .Select(l => $"{l.StartPoint.X:0.#},{l.StartPoint.Y:0.#} {l.EndPoint.X:0.#},{l.EndPoint.Y:0.#}").ToList();

        /// <summary>Once a visible form with this title is open, acts on it from that form's message loop.</summary>
        internal static void OnForm(string title, Action<Form> act)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (form == null) return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        internal static void Press(Form form, Func<Button, bool> which) =>
            Descendants(form).OfType<Button>().First(which).PerformClick();

        internal static IEnumerable<Control> Descendants(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        internal static string Temp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
    }
}
