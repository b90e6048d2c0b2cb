/*
 * Declares the dual COM interface DpDataObject implements, so clients can call it through the
 * vtable or by late binding via IDispatch. The DispId numbers and the declaration order form the
 * contract compiled clients rely on, so renumbering or reordering breaks them. GetDropEffect,
 * GetMoveEffect and RefreshFileSystemViews take the last ids, 17 to 19.
 */
namespace DPLib2
{
    using System.Runtime.InteropServices;

    [Guid("31339E7B-0BA5-4114-84D7-7B1200553171")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]

    public interface IDpDataObject
    {
        [DispId(1)]
        bool Attach(object dataObject);

        [DispId(2)]
        void Detach();

        [DispId(3)]
        bool GetTextPresent();

        [DispId(4)]
        string GetText();

        [DispId(5)]
        bool GetImagePresent();

        [DispId(6)]
        byte[] GetImage();

        [DispId(7)]
        bool GetDataPresent(string format);

        [DispId(8)]
        object GetData(string format);

        [DispId(9)]
        bool GetFileDropListPresent();

        [DispId(10)]
        string[] GetFileDropList();

        [DispId(11)]
        bool GetVFilePresent();

        [DispId(12)]
        string[] GetVFileList();

        [DispId(13)]
        byte[] GetVFile(int index);

        [DispId(14)]
        string SaveVFileAs(int index, string outFile);

        [DispId(15)]
        string SaveVFileTo(int index, string directoryName);

        [DispId(16)]
        string[] SaveVFilesTo(string directoryName);

        [DispId(17)]
        int GetDropEffect();

        [DispId(18)]
        bool GetMoveEffect();

        [DispId(19)]
        void RefreshFileSystemViews();
    }
}
