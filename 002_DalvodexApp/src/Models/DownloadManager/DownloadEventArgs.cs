using System;

namespace Dalvodex.App.Models.DownloadManager
{
    /// <summary>
    /// Tells whether a download ended well.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved { get; }

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
