// Stand-in of AutoCAD's command line (acad.exe): opens a drawing, loads a plug-in as NETLOAD does,
// prints the menu bar and runs the commands typed at the Command: prompt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;

namespace AcadStandIn
{
    public static class Host
    {
        private static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<IExtensionApplication> applications = new List<IExtensionApplication>();
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        [STAThread]
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono acad.exe DRAWING PLUGIN.dll");
                return 2;
            }
            Open(args[0]);
            Load(Assembly.LoadFrom(args[1]));
            PrintMenuBar();
            Run();
            return 0;
        }

        /// <summary>Starts afresh with the drawing at path as the active document.</summary>
        public static Document Open(string path)
        {
            // Opening resets the commands, applications and shared instances, so each drawing
            // starts with nothing loaded; AutoCAD keeps a loaded assembly for the whole session.
            commands.Clear();
            applications.Clear();
            instances.Clear();
            Application.AcadApplication = new AcadApplication();
            var db = new Database();
            using (var reader = new StreamReader(path)) DrawingFile.Read(db, reader);
            var doc = new Document(db);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager = new DocumentCollection { MdiActiveDocument = doc };
            return doc;
        }

        /// <summary>As NETLOAD: Initialize on each IExtensionApplication, then the commands of the CommandClass.</summary>
        public static void Load(Assembly plugin)
        {
            foreach (var type in plugin.GetTypes().Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var app = (IExtensionApplication)Activator.CreateInstance(type);
                app.Initialize();
                applications.Add(app);
            }
            // Only classes named in CommandClass attributes are searched; AutoCAD searches every
            // type when an assembly has no such attribute, whereas this stub then registers no
            // command at all.
            foreach (var commandClass in plugin.GetCustomAttributes<CommandClassAttribute>())
                foreach (var method in commandClass.Type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                {
                    var attribute = method.GetCustomAttribute<CommandMethodAttribute>();
                    if (attribute != null) commands[attribute.GlobalName] = method;
                }
        }

        /// <summary>Runs a registered command; instance commands share one instance of their class.</summary>
        public static bool Execute(string name)
        {
            if (!commands.TryGetValue(name, out var method)) return false;
            object target = null;
            // One instance per class serves all later calls; AutoCAD makes a separate instance for
            // each document.
            if (!method.IsStatic && !instances.TryGetValue(method.DeclaringType, out target))
                instances[method.DeclaringType] = target = Activator.CreateInstance(method.DeclaringType, true);
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        public static void PrintMenuBar()
        {
            foreach (AcadPopupMenu menu in ((AcadApplication)Application.AcadApplication).MenuBar)
            {
                Console.WriteLine("\n[" + menu.Name + "]");
                foreach (AcadPopupMenuItem item in menu) Console.WriteLine("  " + item.Label + " -> " + item.Macro);
            }
        }

        /// <summary>Reads commands until QUIT or the end of input, then calls Terminate.</summary>
        public static void Run()
        {
            while (true)
            {
                Console.Write("\nCommand: ");
                string line = Console.In.ReadLine()?.Trim();
                if (line == null || line.Equals("QUIT", StringComparison.OrdinalIgnoreCase)) break;
                if (line.Length == 0) continue;
                try
                {
                    if (line.Equals("SAVEAS", StringComparison.OrdinalIgnoreCase)) SaveAs();
                    else if (!Execute(line)) Console.WriteLine("Unknown command \"" + line + "\".  Press F1 for help.");
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("\n" + e.GetType().FullName + ": " + e.Message);
                }
            }
            foreach (var app in applications) app.Terminate();
        }

        private static void SaveAs()
        {
            Console.Write("File name: ");
            string path = Console.In.ReadLine()?.Trim();
            if (string.IsNullOrEmpty(path)) return;
            using (var writer = new StreamWriter(path))
                DrawingFile.Write(HostApplicationServices.WorkingDatabase, writer);
            Console.WriteLine("Saved " + path);
        }
    }
}
