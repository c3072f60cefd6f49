// Stand-in of AutoCAD's Autodesk.AutoCAD.EditorInput: the command line's selection prompts, read
// from the console. "ALL" selects every entity of the current space, "x1,y1 x2,y2" those lying
// entirely inside that window, and a blank line selects nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK, Error }

    public class SelectionSet
    {
        private readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public ObjectId[] GetObjectIds() => ids;
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(IEnumerable<Entity> picked)
        {
            var ids = picked.Select(e => e.ObjectId).ToArray();
            Status = ids.Length > 0 ? PromptStatus.OK : PromptStatus.Error;
            Value = ids.Length > 0 ? new SelectionSet(ids) : null;
        }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
    }

    public class SelectionFilter
    {
        public SelectionFilter(TypedValue[] value) { Values = value; }
        internal TypedValue[] Values { get; }

        /// <summary>
        /// This stub tests only group code 0, comparing it as one whole name. Entries with other
        /// codes let every entity through, and comma lists or wildcards, which AutoCAD's filter
        /// accepts, match nothing.
        /// </summary>
        internal bool Keeps(Entity e) => Values.All(v => v.TypeCode != (int)DxfCode.Start
            || string.Equals((string)v.Value, e.DxfName, StringComparison.OrdinalIgnoreCase));
    }

    public class Editor
    {
        private readonly Database db;
        internal Editor(Database db) { this.db = db; }

        public void WriteMessage(string message) => Console.Write(message);

        public PromptSelectionResult GetSelection() => Prompt("\nSelect objects: ", null);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => Prompt(options.MessageForAdding ?? "\nSelect objects: ", null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => Prompt("\nSelect objects: ", filter);

        /// <summary>Entities lying entirely inside the rectangle of the two corners, edges included.</summary>
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2) => new PromptSelectionResult(Inside(pt1, pt2));

        private PromptSelectionResult Prompt(string message, SelectionFilter filter)
        {
            Console.Write(message);
            string answer = (Console.In.ReadLine() ?? "").Trim();
            Console.WriteLine();
            IEnumerable<Entity> picked = Enumerable.Empty<Entity>();
            var corners = answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (answer.Equals("ALL", StringComparison.OrdinalIgnoreCase))
                picked = db.ModelSpace.Entities;
            else if (corners.Length == 2)
                picked = Inside(ParsePoint(corners[0]), ParsePoint(corners[1]));
            return new PromptSelectionResult(picked.Where(e => filter == null || filter.Keeps(e)).ToList());
        }

        internal static Point3d ParsePoint(string text)
        {
            var xy = text.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new Point3d(xy[0], xy[1], 0);
        }

        private IEnumerable<Entity> Inside(Point3d a, Point3d b)
        {
            const double eps = 1e-9;
            double x1 = Math.Min(a.X, b.X) - eps, x2 = Math.Max(a.X, b.X) + eps;
            double y1 = Math.Min(a.Y, b.Y) - eps, y2 = Math.Max(a.Y, b.Y) + eps;
            return db.ModelSpace.Entities.Where(e =>
                e.Bounds is Extents3d box && box.MinPoint.X >= x1 && box.MaxPoint.X <= x2 && box.MinPoint.Y >= y1 && box.MaxPoint.Y <= y2).ToList();
        }
    }
}
