// Stand-in for Civil 3D: the AutoCAD drawing database, its entities, colours and the transient
// graphics manager, which writes what it shows on the screen to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
    }

    public enum LineWeight
    {
        LineWeight000 = 0,
        LineWeight050 = 50,
    }

    public enum Poly3dType
    {
        SimplePoly = 0,
    }

    public class Database
    {
        internal readonly List<DBObject> Objects = new List<DBObject>();

        public TransactionManager TransactionManager { get; } = new TransactionManager();

        internal ObjectId Add(DBObject obj)
        {
            Objects.Add(obj);
            obj.ObjectId = new ObjectId(obj);
            return obj.ObjectId;
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }
    }

    public class Transaction : IDisposable
    {
        /// <summary>
        /// The open mode is ignored and the object itself is returned. AutoCAD opens the object for
        /// read or write as asked.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return id.Target;
        }

        public void Commit()
        {
        }

        /// <summary>
        /// Does nothing here, whereas AutoCAD aborts a transaction that is disposed without Commit.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public struct ObjectId
    {
        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        internal DBObject Target { get; }
    }

    public class ObjectIdCollection : List<ObjectId>
    {
    }

    public class DBObject : Drawable, IDisposable
    {
        public ObjectId ObjectId { get; internal set; }

        public void Dispose()
        {
        }
    }

    public class DBObjectCollection : List<DBObject>
    {
    }

    public class Entity : DBObject
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public LineWeight LineWeight { get; set; }

        /// <summary>
        /// Sets a fixed ByLayer colour and weight 000, where AutoCAD takes the database's current
        /// settings.
        /// </summary>
        public void SetDatabaseDefaults()
        {
            Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            LineWeight = LineWeight.LineWeight000;
        }

        /// <summary>The points that the screen shows for the entity.</summary>
        internal virtual IEnumerable<Point3d> Points => Enumerable.Empty<Point3d>();
    }

    /// <summary>
    /// The stand-in's curves run through their vertices; the parameter of vertex i is i.
    /// </summary>
    public abstract class Curve : Entity
    {
        internal readonly List<Point3d> Vertices = new List<Point3d>();

        public virtual double StartParam => 0;
        public virtual double EndParam => Vertices.Count - 1;

        public virtual Point3d GetPointAtParameter(double value)
        {
            int i = Math.Max(Math.Min((int)Math.Floor(value), Vertices.Count - 2), 0);
            Point3d a = Vertices[i];
            Point3d b = Vertices[Math.Min(i + 1, Vertices.Count - 1)];
            double t = value - i;
            return new Point3d(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);
        }

        internal override IEnumerable<Point3d> Points => Vertices;
    }

    public class Line : Curve
    {
        public Line(Point3d pointer1, Point3d pointer2)
        {
            Vertices.Add(pointer1);
            Vertices.Add(pointer2);
        }
    }

    public class Polyline : Curve
    {
        public Polyline(int vertices)
        {
        }

        public bool Closed { get; set; }

        /// <summary>
        /// Bulge and widths are dropped in this stub, while AutoCAD keeps them on the vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            Vertices.Insert(index, new Point3d(pt.X, pt.Y, 0));
        }
    }

    public class Polyline3d : Curve
    {
        /// <summary>
        /// The type and closed arguments are ignored here, unlike AutoCAD.
        /// </summary>
        public Polyline3d(Poly3dType type, Point3dCollection vertices, bool closed)
        {
            Vertices.AddRange(vertices);
        }
    }

    public class Circle : Curve
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }

        internal override IEnumerable<Point3d> Points => new[] { Center };
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 192,
        ByAci = 195,
    }

    public class Color
    {
        private Color(short colorIndex)
        {
            ColorIndex = colorIndex;
        }

        public short ColorIndex { get; }

        /// <summary>
        /// The colour method is dropped in this stub, while AutoCAD's Color keeps it.
        /// </summary>
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            return new Color(colorIndex);
        }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum TransientDrawingMode
    {
        DirectShortTerm = 0,
        Highlight = 1,
        DirectTopmost = 2,
    }

    public class Drawable
    {
    }

    /// <summary>
    /// The screen: each transient shown or erased is written out as one line.
    /// </summary>
    public class TransientManager
    {
        public static TransientManager CurrentTransientManager { get; } = new TransientManager();

        public bool AddTransient(Drawable drawable, TransientDrawingMode mode, int subDrawingMode, IntegerCollection viewportNumbers)
        {
            Show("AddTransient", drawable);
            return true;
        }

        public bool EraseTransient(Drawable drawable, IntegerCollection viewportNumbers)
        {
            Show("EraseTransient", drawable);
            return true;
        }

        private static void Show(string what, Drawable drawable)
        {
            var entity = (Autodesk.AutoCAD.DatabaseServices.Entity)drawable;
            Console.WriteLine($"{what} {entity.GetType().Name} colour {entity.Color.ColorIndex} " + string.Join(" ", entity.Points));
        }
    }
}
