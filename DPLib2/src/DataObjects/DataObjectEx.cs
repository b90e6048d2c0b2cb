/*
 * Reads the clipboard's data object, taken once when the instance is built, so every call on the
 * instance sees the same data. Text, image, format and drop-list readers pass straight through to
 * that object. For virtual files, GetVFileList parses the group descriptor for the count and
 * names, and GetVFile fetches one file's bytes by index through the COM interface. The Save
 * methods use the same index for both the name and the contents. The preferred drop effect is read
 * as a 4-byte integer.
 */
namespace DPILib2.DataObjects
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using ComTypes = System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Reads the data that the clipboard holds: text, image, data by format, file drop lists, and
    /// virtual files as a shell source gives them (names in FileGroupDescriptorW or
    /// FileGroupDescriptor, each file's bytes in FileContents).
    /// </summary>
    public class DataObjectEx
    {
        private const string FileGroupDescriptorW = "FileGroupDescriptorW";
        private const string FileGroupDescriptor = "FileGroupDescriptor";
        private const string FileContents = "FileContents";
        private const string PreferredDropEffect = "Preferred DropEffect";

        // FILEDESCRIPTOR: the file name (260 characters) comes after 72 bytes of fields.
        private const int FileNameOffset = 72;
        private const int MaxPath = 260;

        private readonly IDataObject _data;

        /// <summary>
        /// Takes the clipboard's current data.
        /// </summary>
        public DataObjectEx()
        {
            // With nothing on the clipboard an empty DataObject is used instead, so _data is never
            // null and every Present check returns false.
            _data = Clipboard.GetDataObject() ?? new DataObject();
        }

        public bool GetTextPresent()
        {
            return _data.GetDataPresent(DataFormats.UnicodeText) || _data.GetDataPresent(DataFormats.Text);
        }

        public string GetText()
        {
            // Unicode text is preferred; ANSI Text is read only when UnicodeText gives nothing.
            return (_data.GetData(DataFormats.UnicodeText) ?? _data.GetData(DataFormats.Text)) as string;
        }

        public bool GetImagePresent()
        {
            return _data.GetDataPresent(DataFormats.Bitmap);
        }

        public Image GetImage()
        {
            return _data.GetData(DataFormats.Bitmap) as Image;
        }

        public bool GetDataPresent(string format)
        {
            return _data.GetDataPresent(format);
        }

        public object GetData(string format)
        {
            return _data.GetData(format);
        }

        public bool GetFileDropListPresent()
        {
            return _data.GetDataPresent(DataFormats.FileDrop);
        }

        /// <summary>
        /// The dropped paths; some clipboards give them as a StringCollection.
        /// </summary>
        public string[] GetFileDropList()
        {
            object list = _data.GetData(DataFormats.FileDrop);
            if (list is StringCollection collection)
            {
                var paths = new string[collection.Count];
                collection.CopyTo(paths, 0);
                return paths;
            }

            // Anything that is neither a StringCollection nor a string array, including no drop
            // list at all, gives an empty array rather than null.
            return list as string[] ?? new string[0];
        }

        public bool GetVFilePresent()
        {
            // Names alone are not enough: FileContents must also be offered, since that is where
            // the bytes come from.
            return (_data.GetDataPresent(FileGroupDescriptorW) || _data.GetDataPresent(FileGroupDescriptor)) && _data.GetDataPresent(FileContents);
        }

        /// <summary>
        /// The names of the virtual files, read from the file group descriptor.
        /// </summary>
        public string[] GetVFileList()
        {
            bool unicode = _data.GetDataPresent(FileGroupDescriptorW);
            var descriptor = (MemoryStream)_data.GetData(unicode ? FileGroupDescriptorW : FileGroupDescriptor);
            byte[] bytes = descriptor.ToArray();
            int charSize = unicode ? 2 : 1;
            // Each FILEDESCRIPTOR is 72 + 260 * 2 = 592 bytes in the Unicode form and 72 + 260 =
            // 332 bytes in the ANSI form.
            int descriptorSize = FileNameOffset + MaxPath * charSize;
            // Encoding.Default is the system ANSI code page on .NET Framework, which the ANSI
            // descriptor uses.
            Encoding encoding = unicode ? Encoding.Unicode : Encoding.Default;

            // The first 4 bytes hold the file count and the descriptors follow; in the Unicode
            // form, file 1's name starts at 4 + 592 + 72 = 668.
            var names = new string[BitConverter.ToInt32(bytes, 0)];
            for (int i = 0; i < names.Length; i++)
            {
                string name = encoding.GetString(bytes, 4 + i * descriptorSize + FileNameOffset, MaxPath * charSize);
                // The name is cut at its first NUL; with no NUL, all 260 characters are kept.
                names[i] = name.Substring(0, name.IndexOf('\0') < 0 ? name.Length : name.IndexOf('\0'));
            }

            return names;
        }

        /// <summary>
        /// The bytes of one virtual file. Per index through the COM data object; where that is not
        /// implemented (Mono), the FileContents data, which is the first file's.
        /// </summary>
        public MemoryStream GetVFile(int index)
        {
            try
            {
                return GetFileContents(index);
            }
            catch (NotImplementedException) when (index == 0)
            {
                var contents = (MemoryStream)_data.GetData(FileContents);
                // The bytes are copied into a new stream starting at position 0, which the caller
                // owns and may dispose.
                return new MemoryStream(contents.ToArray());
            }
        }

        public string SaveVFileAs(int index, string outFile)
        {
            using (MemoryStream contents = GetVFile(index))
            {
                // ToArray ignores the stream position and writes the whole buffer.
                File.WriteAllBytes(outFile, contents.ToArray());
            }

            // The returned path is absolute, resolved against the current directory when outFile
            // is relative.
            return Path.GetFullPath(outFile);
        }

        public string SaveVFileTo(int index, string directoryName)
        {
            // The descriptor is parsed again on each call and its name is joined to the directory
            // as given.
            return SaveVFileAs(index, Path.Combine(directoryName, GetVFileList()[index]));
        }

        public string[] SaveVFilesTo(string directoryName)
        {
            var files = new string[GetVFileList().Length];
            for (int i = 0; i < files.Length; i++)
            {
                // Index i addresses both the name in the descriptor and the contents, so the two
                // must list the files in the same order.
                files[i] = SaveVFileTo(i, directoryName);
            }

            return files;
        }

        /// <summary>
        /// The drop effect the source prefers (DragDropEffects as an int), 0 when none is given.
        /// </summary>
        public int GetDropEffectInt()
        {
            // A missing effect, or one not given as a MemoryStream, counts as 0.
            if (!(_data.GetData(PreferredDropEffect) is MemoryStream effect))
            {
                return 0;
            }

            return BitConverter.ToInt32(effect.ToArray(), 0);
        }

        public bool GetMoveEffect()
        {
            // Move is 2, so a source effect of 3 (Copy and Move) gives true and 1 (Copy alone)
            // gives false.
            return (GetDropEffectInt() & (int)DragDropEffects.Move) == (int)DragDropEffects.Move;
        }

        /// <summary>
        /// Tells the shell that files changed, so that its views show them (Windows only).
        /// </summary>
        public void RefreshFileSystemViews()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // An association-change event with no items asks the shell to refresh its views in
                // general.
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
            }
        }

        private MemoryStream GetFileContents(int index)
        {
            // lindex picks the file, and either a stream or a global memory block is accepted as
            // the medium.
            var format = new ComTypes.FORMATETC
            {
                cfFormat = (short)DataFormats.GetFormat(FileContents).Id,
                dwAspect = ComTypes.DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                tymed = ComTypes.TYMED.TYMED_ISTREAM | ComTypes.TYMED.TYMED_HGLOBAL
            };
            ((ComTypes.IDataObject)_data).GetData(ref format, out ComTypes.STGMEDIUM medium);
            // The finally block releases the medium even when copying fails.
            try
            {
                var contents = new MemoryStream();
                if (medium.tymed == ComTypes.TYMED.TYMED_ISTREAM)
                {
                    var stream = (ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                    var buffer = new byte[4096];
                    // IStream.Read writes the count of bytes read into this unmanaged int.
                    IntPtr read = Marshal.AllocHGlobal(sizeof(int));
                    try
                    {
                        // Reads 4096-byte chunks until a read returns 0 bytes; that last, empty
                        // read adds nothing.
                        do
                        {
                            stream.Read(buffer, buffer.Length, read);
                            contents.Write(buffer, 0, Marshal.ReadInt32(read));
                        }
                        while (Marshal.ReadInt32(read) > 0);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(read);
                        // Releases the managed wrapper over the stream; the medium's own reference
                        // is freed by ReleaseStgMedium.
                        Marshal.ReleaseComObject(stream);
                    }
                }
                else
                {
                    // The block is locked to get a pointer to its bytes, and unlocked in the
                    // finally block before the medium is released.
                    IntPtr pointer = GlobalLock(medium.unionmember);
                    try
                    {
                        var bytes = new byte[(int)GlobalSize(medium.unionmember)];
                        Marshal.Copy(pointer, bytes, 0, bytes.Length);
                        contents.Write(bytes, 0, bytes.Length);
                    }
                    finally
                    {
                        GlobalUnlock(medium.unionmember);
                    }
                }

                // The stream is rewound so the caller reads from the first byte.
                contents.Position = 0;
                return contents;
            }
            finally
            {
                ReleaseStgMedium(ref medium);
            }
        }

        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_IDLIST = 0;

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref ComTypes.STGMEDIUM medium);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);
    }
}
