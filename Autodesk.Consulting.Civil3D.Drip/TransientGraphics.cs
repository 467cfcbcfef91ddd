/*
 * Draws temporary on-screen geometry through AutoCAD's TransientManager: a run of lines, an open
 * 2D polyline, separately coloured segments, a circled cross marker, or a polyline the caller
 * supplies. Each Add method starts a fresh Markers collection and puts every entity it registers
 * into it, so the parameterless ClearTransientGraphics erases and disposes only the latest batch.
 * Entities built here are created in memory and are not added to the database. The polar-point and
 * angle helpers work out where the arms of the cross end.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.Consulting.Civil3D.Drip
{
    public class TransientGraphics
    {
        /// <summary>
        /// Holds the entities registered by the most recent Add call, which ClearTransientGraphics
        /// later erases and disposes; each Add call replaces it.
        /// </summary>
        public DBObjectCollection Markers;

        public void AddTransientGraphicsLines(Database db, System.Collections.Generic.List<Point3d> ptList, Color color, LineWeight lineWeight)
        {
            Markers = new DBObjectCollection();

           // Starting at 1 pairs each point with the one before it, so n points give n-1 lines;
           // for example points A, B, C give lines A-B and B-C, and a list of zero or one point
           // draws nothing.
           for (int i = 1; i < ptList.Count; i++)
            {
                Point3d point1 = new Point3d(ptList[i - 1].X, ptList[i - 1].Y, ptList[i - 1].Z);
                Point3d point2 = new Point3d(ptList[i].X, ptList[i].Y, ptList[i].Z);
                Line line = new Line(point1, point2);
                line.Color = color;
                line.LineWeight = lineWeight;
                Markers.Add(line);
                IntegerCollection intCol = new IntegerCollection();
                TransientManager tm = TransientManager.CurrentTransientManager;
                // Highlight mode shows the line in highlighted style, unlike the Direct modes that
                // the other methods use.
                tm.AddTransient(line, TransientDrawingMode.Highlight, 128, intCol);
            }
        }

        public void AddTransientGraphicsPolyline(Database db, System.Collections.Generic.List<Point3d> ptList, Color color, LineWeight lineWeight)
        {
            Markers = new DBObjectCollection();

            // The capacity is set to the point count, and each vertex keeps only X and Y, so any Z
            // values in the list are dropped.
            Polyline polyLine = new Polyline(ptList.Count);
            for (int i = 0; i < ptList.Count; i++)
            {
                Point2d point2d = new Point2d(ptList[i].X, ptList[i].Y);
                // A bulge of 0 makes every segment straight, and 0.6 is used as both the start and
                // end width.
                polyLine.AddVertexAt(i, point2d, 0, 0.6, 0.6);
            }
            Markers.Add(polyLine);
            polyLine.Closed = false;
            // This runs before the color and line weight are set, so those below override the
            // database defaults.
            polyLine.SetDatabaseDefaults();
            polyLine.Color = color;
            polyLine.LineWeight = lineWeight;
            IntegerCollection intCol = new IntegerCollection();
            TransientManager tm = TransientManager.CurrentTransientManager;
            tm.AddTransient(polyLine, TransientDrawingMode.DirectTopmost, 128, intCol);
        }

        /// <summary>
        /// Each line takes its colour from its own segment, so the segments can show different
        /// colours within one batch.
        /// </summary>
        internal void AddTransientGraphicsSegments(Database db, System.Collections.Generic.List<Data.AquaplaneSegment> segments, Color color, LineWeight lineWeight)
        {
            Markers = new DBObjectCollection();

                // Create the transient geometry
                foreach(Data.AquaplaneSegment seg in segments)
                {
                    Point3d point1 = seg.SegmentPt1;
                    Point3d point2 = seg.SegmentPt2;
                    Line line = new Line(point1, point2);
                    line.Color = seg.SegmentColour;
                    line.LineWeight = lineWeight;
                    Markers.Add(line);
                    IntegerCollection intCol = new IntegerCollection();
                    TransientManager tm = TransientManager.CurrentTransientManager;
                    // DirectShortTerm is also the mode used for a caller-supplied 3D polyline,
                    // while the cross and 2D polyline use DirectTopmost.
                    tm.AddTransient(line, TransientDrawingMode.DirectShortTerm, 128, intCol);
                }
 
        }

        /// <summary>
        /// Draws a circle of radius 1 at the point with Z set to 0, plus two diagonal lines through
        /// its centre that reach the circle.
        /// </summary>
        internal void AddTransientGraphicsCross(Database db, Point2d pt, Color color, LineWeight lineWeight)
        {
            Markers = new DBObjectCollection();
            // Start the drawing transaction
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                IntegerCollection intCol = new IntegerCollection();

                // Create the transient geometry
                Point3d point = new Point3d(pt.X,pt.Y,0);
                Circle circle = new Circle();
                circle.Center = point;
                circle.Radius = 1.0;
                // With the centre at (10,20), 45 degrees gives about (10.7071,20.7071) and 225
                // degrees gives about (9.2929,19.2929), so line1 is a diameter.
                Point3d ptCross1 = PolarPoints(point, DegreesToRadians(45), circle.Radius);
                Point3d ptCross2 = PolarPoints(point, DegreesToRadians(225), circle.Radius);
                Line line1 = new Line(ptCross1, ptCross2);
                Point3d ptCross3 = PolarPoints(point, DegreesToRadians(135), circle.Radius);
                Point3d ptCross4 = PolarPoints(point, DegreesToRadians(315), circle.Radius);
                Line line2 = new Line(ptCross3, ptCross4);
                circle.Color = color;
                circle.LineWeight = lineWeight;
                line1.Color = color;
                line1.LineWeight = lineWeight;
                line2.Color = color;
                line2.LineWeight = lineWeight;
                Markers.Add(circle);
                Markers.Add(line1);
                Markers.Add(line2);
                TransientManager tm = TransientManager.CurrentTransientManager;
                tm.AddTransient(circle, TransientDrawingMode.DirectTopmost, 128, intCol);
                tm.AddTransient(line1, TransientDrawingMode.DirectTopmost, 128, intCol);
                tm.AddTransient(line2, TransientDrawingMode.DirectTopmost, 128, intCol);

                tr.Commit();
            }
        }

        /// <summary>
        /// The caller's polyline has its colour and line weight changed in place and goes into
        /// Markers, so a later ClearTransientGraphics call disposes it.
        /// </summary>
        public void AddTransientGraphicsPolyline3d(Database db, Polyline3d marker, Color color, LineWeight lineWeight)
        {
            Markers = new DBObjectCollection();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                marker.Color = color;
                marker.LineWeight = lineWeight;
                Markers.Add(marker);
                IntegerCollection intCol = new IntegerCollection();
                TransientManager tm = TransientManager.CurrentTransientManager;
                tm.AddTransient(marker, TransientDrawingMode.DirectShortTerm, 128, intCol);

                tr.Commit();
            }
        }

        public void ClearTransientGraphics()
        {
            TransientManager tm = TransientManager.CurrentTransientManager;
            IntegerCollection intCol = new IntegerCollection();

            if (Markers != null)
            {
                // Erases each marker and then disposes it. The collection is emptied, so calling
                // this again touches nothing.
                foreach (DBObject obj in Markers)
                {
                    tm.EraseTransient(obj, intCol);
                    obj.Dispose();
                }
                Markers.Clear();
            }
        }

        /// <summary>
        /// Erases and disposes every object in the caller's collection and logs when it starts and
        /// finishes, without touching Markers.
        /// </summary>
        public void ClearTransientGraphics(DBObjectCollection objColl)
        {
            Data.Logger.LogText("TransientGraphics.ClearTransientGraphics: Start clearing Transient Graphics");
            TransientManager tm = TransientManager.CurrentTransientManager;
            IntegerCollection intCol = new IntegerCollection();

            Data.Logger.LogText("TransientGraphics.ClearTransientGraphics: Start Object Collection Loop");
            if (objColl != null)
                {
                    foreach (DBObject obj in objColl)
                    {
                        tm.EraseTransient(obj, intCol);
                        obj.Dispose();
                    }
                // Setting the parameter to null changes only the local copy, so the caller's
                // collection still holds the objects that were just disposed.
                objColl = null;
            }
            Data.Logger.LogText("TransientGraphics.ClearTransientGraphics: End Object Collection Loop");
        }

        private static Point2d PolarPoints(Point2d pPt, double dAng, double dDist)
        {

            return new Point2d(pPt.X + dDist * Math.Cos(dAng), pPt.Y + dDist * Math.Sin(dAng));
        }

        /// <summary>
        /// Moves a distance dDist from the point at angle dAng, which is in radians, and keeps Z
        /// unchanged; for example, (0,0,5) at pi/2 with distance 2 gives (0,2,5).
        /// </summary>
        private static Point3d PolarPoints(Point3d pPt, double dAng, double dDist)
        {
            return new Point3d(pPt.X + dDist * Math.Cos(dAng), pPt.Y + dDist * Math.Sin(dAng), pPt.Z);
        }

        /// <summary>
        /// For example, pi radians gives 180 degrees.
        /// </summary>
        public static double RadiansToDegrees(double radians)
        {
            return (radians * (180 / Math.PI));
        }

        /// <summary>
        /// For example, 45 degrees gives about 0.7854 radians, which is what the cross arms use.
        /// </summary>
        public static double DegreesToRadians(double degrees)
        {
            return (degrees * (Math.PI / 180));
        }

    }

}
