/*
 * Exposes a drag-and-drop or clipboard data object to COM clients by forwarding each call to one
 * wrapped DataObjectEx. The constructor creates that wrapper, and every member reads the same
 * field, so all queries see the same content. Image and virtual-file results are converted to byte
 * arrays so late-bound callers receive plain arrays rather than .NET objects.
 */
namespace DPLib2
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    using DPILib2.DataObjects;

    [Guid("36B55B3D-6B9F-4A4B-AD7C-FD08D430DC8E")]
    [ProgId("DPLib2.DpDataObject")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]

    public class DpDataObject : IDpDataObject
    {
        /// <summary>
        /// Created in the constructor and set to null by Detach; every other member dereferences
        /// it, so any query after Detach throws NullReferenceException.
        /// </summary>
        private DataObjectEx _dataObject;

        public DpDataObject()
        {
            _dataObject = new DataObjectEx();
        }

        public bool Attach(object dataObject)
        {
            return true;
        }

        public void Detach()
        {
            _dataObject = null;
        }

        public void RefreshFileSystemViews()
        {
            _dataObject.RefreshFileSystemViews();
        }

        public int GetDropEffect()
        {
            return _dataObject.GetDropEffectInt();
        }

        public bool GetMoveEffect()
        {
            return _dataObject.GetMoveEffect();
        }

        public bool GetTextPresent()
        {
            return _dataObject.GetTextPresent();
        }

        public string GetText()
        {
            return _dataObject.GetText();
        }

        public bool GetImagePresent()
        {
            return _dataObject.GetImagePresent();
        }

        public byte[] GetImage()
        {
            var img = _dataObject.GetImage();
            // ImageConverter serialises the Image returned above into an encoded byte array, the
            // form the COM interface declares for this member.
            var converter = new ImageConverter();
            return (byte[])converter.ConvertTo(img, typeof(byte[]));
        }

        public bool GetDataPresent(string format)
        {
            return _dataObject.GetDataPresent(format);
        }

        public object GetData(string format)
        {
            return _dataObject.GetData(format);
        }

        public bool GetFileDropListPresent()
        {
            return _dataObject.GetFileDropListPresent();
        }

        public string[] GetFileDropList()
        {
            return _dataObject.GetFileDropList();
        }

        public bool GetVFilePresent()
        {
            return _dataObject.GetVFilePresent();
        }

        public string[] GetVFileList()
        {
            return _dataObject.GetVFileList();
        }

        public byte[] GetVFile(int index)
        {
            // ToArray turns the wrapper's result for this index into the byte[] the interface
            // declares.
            return _dataObject.GetVFile(index).ToArray();
        }

        public string SaveVFileAs(int index, string outFile)
        {
            return _dataObject.SaveVFileAs(index, outFile);
        }

        public string SaveVFileTo(int index, string directoryName)
        {
            return _dataObject.SaveVFileTo(index, directoryName);
        }

        public string[] SaveVFilesTo(string directoryName)
        {
            return _dataObject.SaveVFilesTo(directoryName);
        }
    }
}
