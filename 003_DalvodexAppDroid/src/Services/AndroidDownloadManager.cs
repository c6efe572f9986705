/*
 * Downloads a URL on a pool thread into a folder under the Personal folder, then raises
 * OnFileDownloaded with true or false.
 */
using Dalvodex.App.Droid.Services;
using Dalvodex.App.Models.DownloadManager;
using Dalvodex.App.Services.DownloadManager;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidDownloadManager))]

namespace Dalvodex.App.Droid.Services
{
    /// <summary>
    /// Downloads a file into a folder of the app's storage and tells whether it was saved.
    /// </summary>
    public class AndroidDownloadManager : IDownloadManager
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public void DownloadFile(string url, string folder)
        {
            // DownloadFile returns at once. The outcome arrives only through the event, which is
            // raised on the background thread.
            Task.Run(async () =>
            {
                try
                {
                    var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), folder);
                    Directory.CreateDirectory(path);
                    using var client = new HttpClient();
                    var bytes = await client.GetByteArrayAsync(url);
                    File.WriteAllBytes(Path.Combine(path, Path.GetFileName(new Uri(url).LocalPath)), bytes);
                    OnFileDownloaded?.Invoke(this, new DownloadEventArgs(true));
                }
                catch (Exception)
                {
                    // Any failure (bad URL, network or disk) reports false and gives no detail.
                    OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false));
                }
            });
        }
    }
}
