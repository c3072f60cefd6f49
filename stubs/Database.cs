// Stand-in of AutoCAD's Autodesk.AutoCAD.DatabaseServices: an in-memory drawing with layers, blocks,
// transactions that take back uncommitted additions and erasures, and the objects GANIO uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }
    public enum LineWeight { ByLayer = -1, ByLineWeightDefault = -3, LineWeight035 = 35, LineWeight050 = 50 }
    public enum DxfCode { Start = 0 }

    public struct Handle
    {
        internal Handle(long value) { Value = value; }
        public long Value { get; }
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database db, long handle) { Database = db; Handle = handle; }
        public Database Database { get; }
        internal long Handle { get; }

        /// <summary>
        /// The mode is ignored and erased objects are returned too, whereas AutoCAD opens the
        /// object in the given mode and throws eWasErased for an erased one.
        /// </summary>
        public DBObject GetObject(OpenMode mode) => Database.Objects[Handle];

        public bool Equals(ObjectId other) => Database == other.Database && Handle == other.Handle;
        public override bool Equals(object obj) => obj is ObjectId id && Equals(id);
        public override int GetHashCode() => Handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
    }

    public static class HostApplicationServices
    {
        /// <summary>
        /// This stub always gives the active document's database, whereas AutoCAD lets the working
        /// database be set to another one.
        /// </summary>
        public static Database WorkingDatabase =>
            ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
    }

    public class Database
    {
        internal readonly Dictionary<long, DBObject> Objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;

        public Database()
        {
            TransactionManager = new TransactionManager();
            LayerTableId = Register(new LayerTable());
            BlockTableId = Register(new BlockTable());
            Clayer = Layers.Add(new LayerTableRecord { Name = "0" });
            CurrentSpaceId = Blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId BlockTableId { get; }
        /// <summary>
        /// This stub fixes it to model space, whereas in AutoCAD it follows the active space.
        /// </summary>
        public ObjectId CurrentSpaceId { get; }
        public ObjectId Clayer { get; set; }

        internal LayerTable Layers => (LayerTable)Objects[LayerTableId.Handle];
        internal BlockTable Blocks => (BlockTable)Objects[BlockTableId.Handle];
        internal BlockTableRecord ModelSpace => (BlockTableRecord)Objects[CurrentSpaceId.Handle];

        internal ObjectId Register(DBObject obj)
        {
            obj.Database = this;
            obj.HandleValue = nextHandle++;
            Objects.Add(obj.HandleValue, obj);
            return obj.ObjectId;
        }
    }

    public class TransactionManager
    {
        internal readonly List<Transaction> Open = new List<Transaction>();

        public Transaction StartTransaction()
        {
            var t = new Transaction(this, Open.LastOrDefault());
            Open.Add(t);
            return t;
        }
    }

    /// <summary>Changes take effect at once; Abort, or Dispose without Commit, takes back what the
    /// transaction added and erased. A nested transaction's work passes to its parent on Commit.</summary>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager manager;
        private readonly Transaction parent;
        internal readonly List<DBObject> Added = new List<DBObject>();
        internal readonly List<DBObject> Erased = new List<DBObject>();

        internal Transaction(TransactionManager manager, Transaction parent)
        {
            this.manager = manager;
            this.parent = parent;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => id.GetObject(mode);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add) Added.Add(obj);
        }

        public void Commit()
        {
            if (parent != null && manager.Open.Contains(parent))
            {
                parent.Added.AddRange(Added);
                parent.Erased.AddRange(Erased);
            }
            manager.Open.Remove(this);
        }

        public void Abort()
        {
            foreach (var obj in Added) obj.IsErased = true;
            foreach (var obj in Erased) obj.IsErased = false;
            manager.Open.Remove(this);
        }

        public void Dispose()
        {
            if (manager.Open.Contains(this)) Abort();
        }
    }

    public abstract class DBObject : IDisposable
    {
        internal Database Database;
        internal long HandleValue;
        internal bool IsErased;

        public ObjectId Id => ObjectId;
        public ObjectId ObjectId => Database == null ? default(ObjectId) : new ObjectId(Database, HandleValue);
        public Handle Handle => new Handle(HandleValue);

        /// <summary>
        /// This is empty here because open modes are not tracked, whereas AutoCAD turns an object
        /// opened for read into one opened for write.
        /// </summary>
        public void UpgradeOpen() { }

        /// <summary>
        /// This stub makes no open-for-write check, whereas AutoCAD throws eNotOpenForWrite for an
        /// object opened only for read.
        /// </summary>
        public void Erase()
        {
            IsErased = true;
            Database.TransactionManager.Open.LastOrDefault()?.Erased.Add(this);
        }

        public void Dispose() { }
    }

    public class DBObjectCollection : Collection<DBObject>, IDisposable
    {
        public void Dispose() { }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public abstract class SymbolTable : DBObject, IEnumerable
    {
        private readonly List<ObjectId> records = new List<ObjectId>();

        private IEnumerable<SymbolTableRecord> Live =>
            records.Select(id => (SymbolTableRecord)id.GetObject(OpenMode.ForRead)).Where(r => !r.IsErased);

        /// <summary>Names are looked up in any case.</summary>
        public bool Has(string name) => Live.Any(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// A missing name throws InvalidOperationException from First here, whereas AutoCAD throws
        /// its own exception with eKeyNotFound.
        /// </summary>
        public ObjectId this[string name] =>
            Live.First(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)).ObjectId;

        internal ObjectId Add(SymbolTableRecord record)
        {
            Database.Register(record);
            records.Add(record.ObjectId);
            return record.ObjectId;
        }

        public IEnumerator GetEnumerator() => Live.Select(r => r.ObjectId).ToList().GetEnumerator();
    }

    public class LayerTable : SymbolTable
    {
        /// <summary>
        /// This stub accepts duplicate names, whereas AutoCAD throws eDuplicateRecordName.
        /// </summary>
        public ObjectId Add(LayerTableRecord record) => base.Add(record);
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public bool IsLocked { get; set; }
    }

    public class BlockTable : SymbolTable
    {
        internal ObjectId Add(BlockTableRecord record) => base.Add(record);
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";
        private readonly List<ObjectId> entities = new List<ObjectId>();

        /// <summary>
        /// An entity that is already in a drawing is registered again under a new handle here,
        /// whereas AutoCAD throws eAlreadyInDb.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            Database.Register(entity);
            entities.Add(entity.ObjectId);
            return entity.ObjectId;
        }

        internal IEnumerable<Entity> Entities =>
            entities.Select(id => (Entity)id.GetObject(OpenMode.ForRead)).Where(e => !e.IsErased);

        /// <summary>Erased entities are left out, also those erased while the enumeration goes on.</summary>
        public IEnumerator GetEnumerator() => entities.ToList()
            .Where(id => !id.GetObject(OpenMode.ForRead).IsErased).GetEnumerator();
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = typeCode; Value = value; }
        public int TypeCode { get; }
        public object Value { get; }
    }

    /// <summary>A default Extents3d is empty, so the first AddExtents takes the box it is given.</summary>
    public struct Extents3d
    {
        private bool set;
        public Extents3d(Geometry.Point3d min, Geometry.Point3d max) { MinPoint = min; MaxPoint = max; set = true; }
        public Geometry.Point3d MinPoint { get; private set; }
        public Geometry.Point3d MaxPoint { get; private set; }

        public void AddExtents(Extents3d other)
        {
            if (!set) { this = other; return; }
            MinPoint = new Geometry.Point3d(Math.Min(MinPoint.X, other.MinPoint.X), Math.Min(MinPoint.Y, other.MinPoint.Y), Math.Min(MinPoint.Z, other.MinPoint.Z));
            MaxPoint = new Geometry.Point3d(Math.Max(MaxPoint.X, other.MaxPoint.X), Math.Max(MaxPoint.Y, other.MaxPoint.Y), Math.Max(MaxPoint.Z, other.MaxPoint.Z));
        }
    }
}
