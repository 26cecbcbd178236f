/*
 * Walks through the library on one data-contract document. A property-change command records the
 * title before it is edited, so Undo and Redo move it between "Draft" and "Final". The document is
 * then serialized to XML and gzipped, and the unzipped text is compared back to the XML. Last, the
 * loggers are pointed at a logs folder beside the executable, one info message is written, and the
 * path rendered by the file target named "file" is printed.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Jalmenex.Common.Tools.Logging;
using Jalmenex.Common.Tools.Serialization;
using Jalmenex.Common.Tools.UndoRedo;
using NLog;
using NLog.Targets;

namespace CommonToolsExample
{
    [DataContract]
    public class Document
    {
        [DataMember]
        public string Title { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            var document = new Document { Title = "Draft" };
            var manager = new UndoRedoManager(10);

            manager.AddCommand(new UndoRedoPropertyChangedCommand(document, new PropertyState(nameof(Document.Title), document.Title)));
            document.Title = "Final";
            Console.WriteLine("Changed: " + document.Title);
            manager.Undo();
            Console.WriteLine("Undone: " + document.Title);
            manager.Redo();
            Console.WriteLine("Redone: " + document.Title);

            // An empty known-types array is enough here, since Document's only data member is a
            // string.
            string xml = Serialization.Serialize(document, new Type[0]);
            Console.WriteLine("As XML:" + Environment.NewLine + xml);
            byte[] zipped = FileZipping.Zip(xml);
            Console.WriteLine($"Gzipped to {zipped.Length} bytes; unzipped back unchanged: {FileZipping.Unzip(zipped) == xml}");

            string logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            JalmenexLogging.ReconfigLoggers(logDirectory, logDirectory, logDirectory);
            JalmenexLogging.LogInfoMessage(typeof(Program), nameof(Main), "", "Title is " + document.Title);
            var target = LogManager.Configuration.FindTargetByName<FileTarget>("file");
            Console.WriteLine("Logged to " + target.FileName.Render(LogEventInfo.CreateNullEvent()));
        }
    }
}
