// Stand-in for Civil 3D: the AutoCAD application, its documents and the command attributes.
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static void ShowModelessDialog(Form formToShow)
        {
            formToShow.Show();
        }
    }

    public class Document
    {
        internal Document(string name, Database database)
        {
            Name = name;
            Database = database;
            Editor = new Editor(this);
        }

        public string Name { get; }
        public Database Database { get; }
        public Editor Editor { get; }

        /// <summary>
        /// In this stub the lock does nothing, unlike AutoCAD, where LockDocument locks the
        /// document until the lock is disposed.
        /// </summary>
        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }
    }

    public sealed class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; private set; }

        /// <summary>
        /// Reads a drawing of the stand-in's text format and makes it the active document.
        /// </summary>
        public Document Open(string fileName, bool forReadOnly)
        {
            string name = System.IO.Path.GetFullPath(fileName);
            MdiActiveDocument = new Document(name, Drawing.Read(name));
            return MdiActiveDocument;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>
        /// This stub's body is empty; in AutoCAD the call moves input focus to the drawing window.
        /// </summary>
        public static void SetFocusToDwgView()
        {
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Session = 0x200000,
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName, CommandFlags flags)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; }
    }
}
