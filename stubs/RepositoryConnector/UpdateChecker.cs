// Replacement for the maker's Quadatec.RepositoryConnector (update checker), written from AboutWorker's calls:
// it reads the app's latest release over HTTP from the repository named by the REMAINING_REPOSITORY setting.
using System;
using System.Net.Http;
using System.Text.Json.Nodes;

namespace Quadatec.RepositoryConnector.UpdateChecker
{
    public delegate void UpdateCheckedEventHandler(RepositoryDispatcher sender, UpdateCheckedEventArgs args);

    public class UpdateCheckedEventArgs : EventArgs
    {
        public bool NewRelease { get; set; }
        public string UpdateMessage { get; set; }
        public bool StartUpdatePermission { get; set; }
        public bool Auto { get; set; }
        public string Error { get; set; }
    }

    public class RepositoryDispatcher
    {
        private readonly string _appName;
        private readonly string _repository = Environment.GetEnvironmentVariable("REMAINING_REPOSITORY");

        public string CurrentVersion { get; set; }
        public string NewRelease { get; private set; }

        public event UpdateCheckedEventHandler UpdateCheckedSuccessfull;
        public event UpdateCheckedEventHandler UpdateCheckedFailed;

        public RepositoryDispatcher(string appName)
        {
            _appName = appName;
        }

        internal Uri AppAddress(string resource)
        {
            if (string.IsNullOrEmpty(_repository))
                throw new InvalidOperationException("No repository address is set (REMAINING_REPOSITORY)");
            return new Uri(_repository.TrimEnd('/') + "/" + _appName + "/" + resource);
        }

        // Events are raised after the await, on the caller's synchronization context.
        public async void CheckUpdate(bool auto, Action download = null)
        {
            var args = new UpdateCheckedEventArgs { Auto = auto };
            try
            {
                using (var client = new HttpClient())
                {
                    var release = JsonNode.Parse(await client.GetStringAsync(AppAddress("release")));
                    NewRelease = (string)release["version"];
                    args.NewRelease = Version.Parse(NewRelease) > Version.Parse(CurrentVersion);
                    args.UpdateMessage = (string)release["message"];
                    args.StartUpdatePermission = (bool)release["ask"];
                }
            }
            catch (Exception e)
            {
                args.Error = e.Message;
                UpdateCheckedFailed?.Invoke(this, args);
                return;
            }
            UpdateCheckedSuccessfull?.Invoke(this, args);
            download?.Invoke();
        }
    }
}
