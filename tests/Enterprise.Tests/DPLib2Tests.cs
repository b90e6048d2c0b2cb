/*
 * Exercises the DPLib2 wrappers: an event manager writing to a file-backed Mono event log, an
 * image object that resizes, crops, flattens and encodes, VB colour conversion, and a clipboard
 * reader for text, file drops, virtual files and drop effects. xUnit builds one instance of the
 * class per test, so each test gets its own temporary directory, and Dispose deletes it
 * recursively.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DPLib2;
using Xunit;

namespace Enterprise.Tests
{
    public class DPLib2Tests : IDisposable
    {
        /// <summary>
        /// The directory name holds a fresh GUID, so tests running side by side never share files.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dplib2-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void AnEntryWrittenIsReadBackFromTheLog()
        {
            // On Mono, "local:" followed by a path keeps the event log as files under that path.
            // Pointing it into the fresh directory is why the source is known to be absent before
            // CreateEventSource.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(_dir, "eventlog"));
            IDpEventManager events = new DpEventManager();
            const string source = "EnterpriseTests";
            Assert.False(events.SourceExists(source));
            events.CreateEventSource(source);
            Assert.True(events.SourceExists(source));

            events.EventSource = source;
            events.WriteEntry("stock low", DpEventLogEntryType.Warning);
            events.WriteError("failed");
            // The entries are read back through the plain System.Diagnostics.EventLog, filtered by
            // source. They must come out in write order, and WriteError must map to an Error
            // entry.
            using (var log = new EventLog("Application"))
            {
                var entries = log.Entries.Cast<EventLogEntry>().Where(e => e.Source == source).ToArray();
                Assert.Equal(new[] { "stock low", "failed" }, entries.Select(e => e.Message).ToArray());
                Assert.Equal(new[] { EventLogEntryType.Warning, EventLogEntryType.Error }, entries.Select(e => e.EntryType).ToArray());
            }

            // A value outside the defined DpEventLogEntryType members is rejected with
            // ArgumentException instead of being passed on.
            Assert.Throws<ArgumentException>(() => events.WriteEntry("x", (DpEventLogEntryType)99));
            events.DeleteEventSource(source);
            Assert.False(events.SourceExists(source));
        }

        /// <summary>A 300 x 200 PNG: left half red, right half transparent.</summary>
        private static byte[] HalfRedPng()
        {
            // 32bpp ARGB keeps the alpha channel. Clear sets every pixel transparent, then columns
            // 0 to 149 are filled red, so the right half stays transparent.
            using (var bitmap = new Bitmap(300, 200, PixelFormat.Format32bppArgb))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Transparent);
                    graphics.FillRectangle(Brushes.Red, 0, 0, 150, 200);
                }

                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The MemoryStream is not disposed, because the Bitmap reads from its stream for as long
        /// as it lives.
        /// </summary>
        private static Bitmap Decode(byte[] bytes) => new Bitmap(new MemoryStream(bytes));

        [Fact]
        public void AnImageIsResizedCroppedClearedAndEncoded()
        {
            IDpImage image = new DpImage();
            var png = HalfRedPng();
            image.FromBytes(ref png);

            // With true, the 300 x 200 image is not enlarged to the 600 x 600 box. With false, it
            // is scaled to fit while keeping its 3:2 ratio: min(600/300, 300/200) = 1.5, giving
            // 450 x 300.
            image.Resize(600, 600, true);
            Assert.Equal((300, 200), (image.Width, image.Height));
            image.Resize(600, 300, false);
            Assert.Equal((450, 300), (image.Width, image.Height));

            // Cropping 200 x 100 at the centre of 450 x 300 drops 125 columns on each side and 100
            // rows at top and bottom. Red spans x 0 to 224 after scaling, so it covers crop
            // columns 0 to 99 and the rest is transparent.
            image.CropCenter(200, 100);
            image.BackColor = 0xFF0000; // blue, as a VB colour
            // The transparent pixels take BackColor and become opaque, so crop column 190 reads as
            // opaque blue in the PNG below.
            image.ClearTransparency();
            Assert.Equal((200, 100), (image.Width, image.Height));

            // Each encoder's output is decoded again, and RawFormat tells which format was
            // written. Only the PNG's pixels are checked, because JPEG is lossy.
            using (var bmp = Decode(image.ToBmpArray()))
            using (var pngOut = Decode(image.ToPngArray()))
            using (var jpg = Decode(image.ToJpgArray()))
            {
                Assert.Equal(ImageFormat.Bmp, bmp.RawFormat);
                Assert.Equal(ImageFormat.Png, pngOut.RawFormat);
                Assert.Equal(ImageFormat.Jpeg, jpg.RawFormat);
                foreach (var decoded in new[] { bmp, pngOut, jpg })
                    Assert.Equal(new Size(200, 100), decoded.Size);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0), pngOut.GetPixel(10, 50));
                Assert.Equal(Color.FromArgb(255, 0, 0, 255), pngOut.GetPixel(190, 50));
            }
        }

        [Fact]
        public void VbColoursConvertBothWays()
        {
            // A VB colour keeps red in the low byte: 0x563412 gives red 0x12, green 0x34 and blue
            // 0x56, and ToVbColor packs them back the same way.
            Assert.Equal(Color.FromArgb(0x12, 0x34, 0x56), DpColorEx.FromVbColor(0x563412));
            Assert.Equal(0x563412, Color.FromArgb(0x12, 0x34, 0x56).ToVbColor());
        }

        /// <summary>A FILEGROUPDESCRIPTORW holding one file name.</summary>
        private static MemoryStream Descriptor(string name)
        {
            // The layout is a 4-byte item count followed by one 592-byte FILEDESCRIPTORW, whose
            // cFileName field starts 72 bytes in. The flags and other fields stay zero, and the
            // zeroed tail ends the name.
            var bytes = new byte[4 + 592];
            BitConverter.GetBytes(1).CopyTo(bytes, 0);
            Encoding.Unicode.GetBytes(name).CopyTo(bytes, 4 + 72);
            return new MemoryStream(bytes);
        }

        [Fact]
        public void TheClipboardGivesTextFilesVirtualFilesAndDropEffect()
        {
            // Each format the reader looks for is put on one DataObject. SetDataObject with true
            // leaves the data on the clipboard after the call.
            var data = new DataObject();
            data.SetData(DataFormats.UnicodeText, "order 42");
            data.SetData(DataFormats.FileDrop, new[] { "/tmp/a.txt", "/tmp/b.txt" });
            data.SetData("FileGroupDescriptorW", Descriptor("mail.eml"));
            data.SetData("FileContents", new MemoryStream(Encoding.UTF8.GetBytes("Subject: hi")));
            // "Preferred DropEffect" is a 4-byte int. Move is 2, which GetDropEffect returns as is
            // and GetMoveEffect reports as true.
            data.SetData("Preferred DropEffect", new MemoryStream(BitConverter.GetBytes((int)DragDropEffects.Move)));
            Clipboard.SetDataObject(data, true);

            IDpDataObject clipboard = new DpDataObject();
            Assert.True(clipboard.GetTextPresent());
            Assert.Equal("order 42", clipboard.GetText());
            Assert.True(clipboard.GetFileDropListPresent());
            Assert.Equal(new[] { "/tmp/a.txt", "/tmp/b.txt" }, clipboard.GetFileDropList());
            Assert.True(clipboard.GetVFilePresent());
            Assert.Equal(new[] { "mail.eml" }, clipboard.GetVFileList());
            Assert.Equal("Subject: hi", Encoding.UTF8.GetString(clipboard.GetVFile(0)));
            Assert.Equal(2, clipboard.GetDropEffect());
            Assert.True(clipboard.GetMoveEffect());
            // No bitmap format was placed, so the image check is false even though other formats
            // are present.
            Assert.False(clipboard.GetImagePresent());

            // Each virtual file is written under its descriptor name in the given directory, with
            // the FileContents bytes as its content, and the written paths are returned.
            var saved = clipboard.SaveVFilesTo(_dir);
            Assert.Equal(new[] { Path.Combine(_dir, "mail.eml") }, saved);
            Assert.Equal("Subject: hi", File.ReadAllText(saved[0]));
        }
    }
}
