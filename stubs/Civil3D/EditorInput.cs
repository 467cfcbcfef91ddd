// Stand-in for Civil 3D: the command line is the console. Each prompt is written out and its
// answer read in; an empty line answers None, ESC or the end of the input answers Cancel.
using System;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        Cancel = -5002,
        None = 5000,
        OK = 5100,
    }

    public class PromptOptions
    {
        protected PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message)
        {
        }

        public bool AllowNone { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        public PromptEntityOptions(string message) : base(message)
        {
        }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message)
        {
        }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status, null)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId objectId) : base(status, null)
        {
            ObjectId = objectId;
        }

        public ObjectId ObjectId { get; }
    }

    public class Editor
    {
        private readonly Document document;

        internal Editor(Document document)
        {
            this.document = document;
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(parameter.Length == 0 ? message : string.Format(message, parameter));
        }

        /// <summary>Reads a point as x,y.</summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                // AllowNone is not read. An empty line gives None here, where AutoCAD asks again
                // when AllowNone is false.
                PromptResult answer = GetString(new PromptStringOptions(options.Message));
                if (answer.Status != PromptStatus.OK)
                {
                    return new PromptPointResult(answer.Status, new Point3d(0, 0, 0));
                }
                string[] xy = answer.StringResult.Split(',');
                if (xy.Length == 2
                    && double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                    && double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                {
                    return new PromptPointResult(PromptStatus.OK, new Point3d(x, y, 0));
                }
                Console.WriteLine("Invalid point.");
            }
        }

        /// <summary>Reads the name of an object of the drawing.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                PromptResult answer = GetString(new PromptStringOptions(options.Message));
                if (answer.Status != PromptStatus.OK)
                {
                    return new PromptEntityResult(answer.Status, default(ObjectId));
                }
                // The entity is chosen by typing its name, not by clicking it on screen as in
                // AutoCAD.
                DBObject picked = document.Database.Objects.FirstOrDefault(o => string.Equals((o as Autodesk.Civil.DatabaseServices.Entity)?.Name, answer.StringResult, StringComparison.OrdinalIgnoreCase));
                if (picked != null)
                {
                    return new PromptEntityResult(PromptStatus.OK, picked.ObjectId);
                }
                Console.WriteLine("Nothing selected.");
            }
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            Console.Write(options.Message);
            string answer = Console.In.ReadLine();
            Console.WriteLine();
            // Typing ESC, or the end of the input, stands in for the Escape key, which cancels the
            // prompt in AutoCAD.
            if (answer == null || answer.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase))
            {
                return new PromptResult(PromptStatus.Cancel, null);
            }
            answer = answer.Trim();
            return new PromptResult(answer.Length == 0 ? PromptStatus.None : PromptStatus.OK, answer);
        }
    }
}
