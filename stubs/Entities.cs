// Stand-in of AutoCAD's entities (Autodesk.AutoCAD.DatabaseServices): lines, polylines, block
// references and text, with the geometry GANIO asks of them, computed on their straight segments.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect { OnBothOperands, ExtendThis, ExtendArgument, ExtendBoth }
    public enum Poly3dType { SimplePoly }

    public abstract class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;

        internal abstract string DxfName { get; }
        internal virtual IEnumerable<Point3d> Points => Enumerable.Empty<Point3d>();
        internal virtual IEnumerable<Point3d[]> Segments => Enumerable.Empty<Point3d[]>();
        internal virtual Entity MovedCopy(Vector3d offset) => throw new NotSupportedException(DxfName);

        internal static IEnumerable<Point3d[]> Chain(IList<Point3d> vertices, bool closed)
        {
            int n = closed ? vertices.Count : vertices.Count - 1;
            for (int i = 0; i < n; i++) yield return new[] { vertices[i], vertices[(i + 1) % vertices.Count] };
        }

        public virtual void Explode(DBObjectCollection entitySet)
        {
            throw new Runtime.Exception("eNotApplicable");
        }

        /// <summary>
        /// A DBText yields no points, so its Bounds is null in this stub, whereas AutoCAD gives the
        /// extents of the text.
        /// </summary>
        public Extents3d? Bounds
        {
            get
            {
                var pts = Points.ToList();
                if (pts.Count == 0) return null;
                return new Extents3d(new Point3d(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)),
                    new Point3d(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)));
            }
        }

        /// <summary>Crossing points of the two curves taken segment by segment; the mode says which
        /// of them count as unbounded. Parallel segments give no point; touching end points count.</summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            bool extendThis = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool extendOther = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            AddCrossings(Segments, extendThis, entityPointer.Segments, extendOther, points);
        }

        /// <summary>The points where the edges of the two entities' bounding boxes cross.</summary>
        public void BoundingBoxIntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            AddCrossings(BoxEdges(Bounds), false, BoxEdges(entityPointer.Bounds), false, points);
        }

        private static IEnumerable<Point3d[]> BoxEdges(Extents3d? box)
        {
            if (box == null) yield break;
            Point3d a = box.Value.MinPoint, c = box.Value.MaxPoint;
            if (a.X == c.X && a.Y == c.Y) yield break;
            if (a.X == c.X || a.Y == c.Y) { yield return new[] { a, c }; yield break; }
            var b = new Point3d(c.X, a.Y, 0);
            var d = new Point3d(a.X, c.Y, 0);
            yield return new[] { a, b };
            yield return new[] { b, c };
            yield return new[] { c, d };
            yield return new[] { d, a };
        }

        private static void AddCrossings(IEnumerable<Point3d[]> mine, bool extendMine, IEnumerable<Point3d[]> others, bool extendOthers, Point3dCollection points)
        {
            const double eps = 1e-9;
            foreach (var s in mine)
            {
                foreach (var o in others)
                {
                    Vector3d r = s[1] - s[0], q = o[1] - o[0], w = o[0] - s[0];
                    // Only X and Y enter the test, so segments are intersected as projected on the
                    // XY plane, whereas AutoCAD intersects the curves in 3D.
                    double den = r.X * q.Y - r.Y * q.X;
                    if (Math.Abs(den) <= eps * r.Length * q.Length) continue;
                    double t = (w.X * q.Y - w.Y * q.X) / den;
                    double u = (w.X * r.Y - w.Y * r.X) / den;
                    if (!extendMine && (t < -eps || t > 1 + eps)) continue;
                    if (!extendOthers && (u < -eps || u > 1 + eps)) continue;
                    Point3d p = s[0] + r * t;
                    if (!points.Any(x => x.DistanceTo(p) < 1e-6)) points.Add(p);
                }
            }
        }
    }

    public abstract class Curve : Entity
    {
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Length => StartPoint.DistanceTo(EndPoint);

        internal override string DxfName => "LINE";
        internal override IEnumerable<Point3d> Points => new[] { StartPoint, EndPoint };
        internal override IEnumerable<Point3d[]> Segments => new[] { new[] { StartPoint, EndPoint } };
        internal override Entity MovedCopy(Vector3d offset) =>
            new Line(StartPoint + offset, EndPoint + offset) { Layer = Layer, LineWeight = LineWeight };

        /// <summary>Moves the chosen end to a point on the line's extension beyond it.</summary>
        public void Extend(bool extendStart, Point3d toPoint)
        {
            Vector3d dir = (EndPoint - StartPoint).GetNormal();
            Vector3d off = toPoint - StartPoint;
            double along = off.DotProduct(dir);
            bool onLine = (off - dir * along).Length < 1e-6 * Math.Max(1, Math.Abs(along));
            if (onLine && extendStart && along < 0) StartPoint = toPoint;
            else if (onLine && !extendStart && along > Length) EndPoint = toPoint;
            else throw new Runtime.Exception("eInvalidInput");
        }
    }

    public class Polyline : Curve
    {
        internal readonly List<Point3d> Vertices = new List<Point3d>();
        internal bool IsClosed;

        internal override string DxfName => "LWPOLYLINE";
        internal override IEnumerable<Point3d> Points => Vertices;
        internal override IEnumerable<Point3d[]> Segments => Chain(Vertices, IsClosed);

        internal override Entity MovedCopy(Vector3d offset)
        {
            var copy = new Polyline { Layer = Layer, LineWeight = LineWeight, IsClosed = IsClosed };
            copy.Vertices.AddRange(Vertices.Select(v => v + offset));
            return copy;
        }

        /// <summary>Gives the segments as lines on the polyline's layer.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            foreach (var s in Segments) entitySet.Add(new Line(s[0], s[1]) { Layer = Layer, LineWeight = LineWeight });
        }
    }

    public class Polyline3d : Curve
    {
        private readonly List<Point3d> vertices;
        private readonly bool closed;

        public Polyline3d(Poly3dType type, Point3dCollection vertices, bool closed)
        {
            this.vertices = vertices.ToList();
            this.closed = closed;
        }

        internal override string DxfName => "POLYLINE";
        internal override IEnumerable<Point3d> Points => vertices;
        internal override IEnumerable<Point3d[]> Segments => Chain(vertices, closed);
    }

    public class BlockReference : Entity
    {
        internal BlockTableRecord Block;
        internal Point3d Position;

        internal override string DxfName => "INSERT";
        internal override IEnumerable<Point3d> Points => Parts().SelectMany(e => e.Points);
        internal override Entity MovedCopy(Vector3d offset) =>
            new BlockReference { Layer = Layer, LineWeight = LineWeight, Block = Block, Position = Position + offset };

        /// <summary>
        /// This stub applies only the insertion point. AutoCAD's block transform also takes off the
        /// block's base point and applies the reference's rotation and scale.
        /// </summary>
        private IEnumerable<Entity> Parts() => Block.Entities.Select(e => e.MovedCopy(new Vector3d(Position.X, Position.Y, Position.Z)));

        /// <summary>Gives copies of the block's entities moved to the insertion point, on their own layers.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            foreach (var part in Parts()) entitySet.Add(part);
        }
    }

    public class DBText : Entity
    {
        internal override string DxfName => "TEXT";
    }
}
