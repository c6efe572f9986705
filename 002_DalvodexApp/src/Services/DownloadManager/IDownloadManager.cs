using Dalvodex.App.Models.DownloadManager;
using System;

namespace Dalvodex.App.Services.DownloadManager
{
    /// <summary>
    /// Downloads a file into a folder of the device (the platform implements it).
    /// </summary>
    public interface IDownloadManager
    {
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

        void DownloadFile(string url, string folder);
    }
}
