using System;
using System.IO;

namespace Autodesk.Consulting.Civil3D.Drip.Data
{
    public static class Logger
    {
        /// <summary>
        /// Appends a time-stamped line to Drip.log beside Drip.xml.
        /// </summary>
        public static void LogText(string text)
        {
            string logFile = Path.Combine(Path.GetDirectoryName(XML.XMLUtils.xmlFileName), "Drip.log");
            File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
        }
    }
}
