// Replacement for the maker's Quadatec.RepositoryConnector (download manager), written from AboutWorker's calls:
// it downloads the app's APK from the repository with progress events, raised on the caller's synchronization context.
using System.ComponentModel;
using System.Net;
using Quadatec.RepositoryConnector.UpdateChecker;

namespace Quadatec.RepositoryConnector.DownloadManager
{
    public class DownloadCenter
    {
        private readonly RepositoryDispatcher _dispatcher;

        public event DownloadProgressChangedEventHandler FileDownloadProgressChanged;
        public event AsyncCompletedEventHandler FileDownloadCompleted;

        public DownloadCenter(RepositoryDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void DownloadTheApp(string path)
        {
            var client = new WebClient();
            client.DownloadProgressChanged += (s, e) => FileDownloadProgressChanged?.Invoke(this, e);
            client.DownloadFileCompleted += (s, e) =>
            {
                client.Dispose();
                FileDownloadCompleted?.Invoke(this, e);
            };
            client.DownloadFileAsync(_dispatcher.AppAddress("apk"), path);
        }
    }
}
