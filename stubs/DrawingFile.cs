// The stand-in host's own drawing format, one record a line:
//   LAYER name colour lineweight          (colour an index or r,g,b; lineweight in 1/100 mm, -3 default)
//   LINE layer x1,y1 x2,y2 [lineweight]
//   PLINE layer x1,y1 x2,y2 ... [CLOSED]
//   BLOCK name ... ENDBLOCK               (a block definition around its entities)
//   INSERT layer name x,y
// Blank lines and lines starting with # are skipped. Layer 0 always exists.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AcadStandIn
{
    internal static class DrawingFile
    {
        internal static void Read(Database db, TextReader reader)
        {
            BlockTableRecord space = db.ModelSpace;
            string text;
            int number = 0;
            while ((text = reader.ReadLine()) != null)
            {
                number++;
                var f = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                try
                {
                    switch (f[0].ToUpperInvariant())
                    {
                        case "LAYER":
                            var layer = Layer(db, f[1]);
                            layer.Color = ParseColor(f[2]);
                            layer.LineWeight = (LineWeight)int.Parse(f[3], CultureInfo.InvariantCulture);
                            break;
                        case "LINE":
                            var line = new Line(Editor.ParsePoint(f[2]), Editor.ParsePoint(f[3]));
                            if (f.Length > 4) line.LineWeight = (LineWeight)int.Parse(f[4], CultureInfo.InvariantCulture);
                            Append(db, space, line, f[1]);
                            break;
                        case "PLINE":
                            var pline = new Polyline { IsClosed = f.Last().Equals("CLOSED", StringComparison.OrdinalIgnoreCase) };
                            pline.Vertices.AddRange(f.Skip(2).Where(v => v.Contains(',')).Select(Editor.ParsePoint));
                            Append(db, space, pline, f[1]);
                            break;
                        case "BLOCK":
                            space = new BlockTableRecord { Name = f[1] };
                            db.Blocks.Add(space);
                            break;
                        case "ENDBLOCK":
                            space = db.ModelSpace;
                            break;
                        case "INSERT":
                            var block = (BlockTableRecord)db.Blocks[f[2]].GetObject(OpenMode.ForRead);
                            Append(db, space, new BlockReference { Block = block, Position = Editor.ParsePoint(f[3]) }, f[1]);
                            break;
                        default:
                            throw new FormatException("unknown record " + f[0]);
                    }
                }
                catch (Exception e)
                {
                    throw new FormatException("line " + number + ": " + text + " (" + e.Message + ")");
                }
            }
        }

        internal static void Write(Database db, TextWriter writer)
        {
            foreach (ObjectId id in db.Layers)
            {
                var layer = (LayerTableRecord)id.GetObject(OpenMode.ForRead);
                writer.WriteLine("LAYER " + layer.Name + " " + layer.Color + " " + (int)layer.LineWeight);
            }
            foreach (ObjectId id in db.Blocks)
            {
                var block = (BlockTableRecord)id.GetObject(OpenMode.ForRead);
                if (block.Name == BlockTableRecord.ModelSpace) continue;
                writer.WriteLine("BLOCK " + block.Name);
                foreach (var e in block.Entities) WriteEntity(e, writer);
                writer.WriteLine("ENDBLOCK");
            }
            foreach (var e in db.ModelSpace.Entities) WriteEntity(e, writer);
        }

        private static void WriteEntity(Entity e, TextWriter writer)
        {
            switch (e)
            {
                case Line line:
                    writer.WriteLine("LINE " + line.Layer + " " + Format(line.StartPoint) + " " + Format(line.EndPoint)
                        + (line.LineWeight == LineWeight.ByLayer ? "" : " " + (int)line.LineWeight));
                    break;
                case Polyline pline:
                    writer.WriteLine("PLINE " + pline.Layer + " " + string.Join(" ", pline.Vertices.Select(Format)) + (pline.IsClosed ? " CLOSED" : ""));
                    break;
                case BlockReference insert:
                    writer.WriteLine("INSERT " + insert.Layer + " " + insert.Block.Name + " " + Format(insert.Position));
                    break;
            }
        }

        private static string Format(Point3d p) =>
            p.X.ToString("R", CultureInfo.InvariantCulture) + "," + p.Y.ToString("R", CultureInfo.InvariantCulture);

        private static Color ParseColor(string text)
        {
            var rgb = text.Split(',').Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return rgb.Length == 3 ? Color.FromColor(System.Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]))
                : Color.FromColorIndex(ColorMethod.ByAci, (short)rgb[0]);
        }

        private static LayerTableRecord Layer(Database db, string name)
        {
            if (db.Layers.Has(name)) return (LayerTableRecord)db.Layers[name].GetObject(OpenMode.ForRead);
            var layer = new LayerTableRecord { Name = name };
            db.Layers.Add(layer);
            return layer;
        }

        private static void Append(Database db, BlockTableRecord space, Entity entity, string layer)
        {
            entity.Layer = Layer(db, layer).Name;
            space.AppendEntity(entity);
        }
    }
}
