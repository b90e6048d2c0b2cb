namespace SOLRELIO.GalreVik.Extensions
{
    // FTP send method:
    // - Replace: remote file is replaced if it exists
    // - Append : files are added at end of remote file
    public enum FtpSendingMethod { Replace, Append }
}
