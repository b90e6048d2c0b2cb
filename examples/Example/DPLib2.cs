/*
 * Verbs for DPLib2, through its COM interfaces as a COM caller uses them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DPLib2;

namespace Example
{
    internal static partial class Program
    {
        // event SOURCE Error|Warning|Information|SuccessAudit|FailureAudit MESSAGE
        private static int Event(string[] args)
        {
            // The source is looked up and, if missing, created before it is set and written to, so
            // a second run with the same SOURCE skips the creation step.
            IDpEventManager events = new DpEventManager();
            if (!events.SourceExists(args[1]))
                events.CreateEventSource(args[1]);
            events.EventSource = args[1];
            // args[3] is the message and args[2] the entry type; Enum.Parse matches the name
            // case-sensitively, so "error" throws ArgumentException, which Main prints before
            // returning 1.
            events.WriteEntry(args[3], (DpEventLogEntryType)Enum.Parse(typeof(DpEventLogEntryType), args[2]));

            // The count reads the Application log directly with System.Diagnostics, not through
            // the library, and takes every entry whose Source equals args[1], including ones left
            // by earlier runs.
            using (var log = new EventLog("Application"))
                Console.WriteLine($"{log.Entries.Cast<EventLogEntry>().Count(e => e.Source == args[1])} entrie(s) from {args[1]}");
            return 0;
        }

        // image IN OUT.(jpg|png|bmp) MAXW MAXH [CROPW CROPH] [BACKCOLOR]
        private static int Image(string[] args)
        {
            IDpImage image = new DpImage();
            image.Load(args[1]);
            Console.WriteLine($"before: {image.Width}x{image.Height}");
            // The argument count tells the optional parts apart: 6 means BACKCOLOR only, 7 means
            // CROPW CROPH only, and 8 means both, with the colour last; for example, with 8
            // arguments BackColor is parsed from args[7].
            if (args.Length == 6 || args.Length > 7)
                image.BackColor = int.Parse(args[args.Length - 1]);
            // The same count test is passed as the last flag, so it is true only when a colour was
            // given, and BackColor is set before this call.
            image.ResizeEx(int.Parse(args[3]), int.Parse(args[4]), true, args.Length == 6 || args.Length > 7);
            // Cropping needs at least 7 arguments and runs after ResizeEx.
            if (args.Length > 6)
                image.CropCenter(int.Parse(args[5]), int.Parse(args[6]));

            // The format comes from OUT's extension, compared in lower case so ".JPG" also works;
            // any other extension throws after the load and resize, and nothing is saved.
            switch (Path.GetExtension(args[2]).ToLowerInvariant())
            {
                case ".jpg": image.SaveToJpg(args[2]); break;
                case ".png": image.SaveToPng(args[2]); break;
                case ".bmp": image.SaveToBmp(args[2]); break;
                default: throw new ArgumentException("jpg, png or bmp: " + args[2]);
            }

            Console.WriteLine($"after: {image.Width}x{image.Height}, {args[2]}");
            return 0;
        }

        // clipboard [DIR]
        private static int Clipboard(string[] args)
        {
            IDpDataObject data = new DpDataObject();
            if (data.GetTextPresent())
                Console.WriteLine("text: " + data.GetText());
            if (data.GetImagePresent())
                Console.WriteLine($"image: {data.GetImage().Length} bytes");
            if (data.GetFileDropListPresent())
                Console.WriteLine("files: " + string.Join(", ", data.GetFileDropList()));
            if (data.GetVFilePresent())
            {
                Console.WriteLine("virtual files: " + string.Join(", ", data.GetVFileList()));
                // Virtual files are saved only when DIR is given, and the names that SaveVFilesTo
                // returns are printed.
                if (args.Length > 1)
                    Console.WriteLine("saved: " + string.Join(", ", data.SaveVFilesTo(args[1])));
            }

            // " (move)" is appended only when GetMoveEffect is true.
            Console.WriteLine($"drop effect: {data.GetDropEffect()}{(data.GetMoveEffect() ? " (move)" : "")}");
            return 0;
        }
    }
}
