// Stand-in for Silverlight's System.Net.WebClient: GETs and POSTs handed on to HttpClient, whose default
// proxy (http_proxy) points the gallery's names at its stand-in; completions run on the dispatcher.
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace System.Net
{
    public delegate void OpenReadCompletedEventHandler(object sender, OpenReadCompletedEventArgs e);

    public delegate void WriteStreamClosedEventHandler(object sender, WriteStreamClosedEventArgs e);

    public class WebClient
    {
        static readonly HttpClient _http = new HttpClient();
        readonly Dispatcher _dispatcher = Deployment.Current.Dispatcher;
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();

        public event OpenReadCompletedEventHandler OpenReadCompleted;
        public event EventHandler<OpenWriteCompletedEventArgs> OpenWriteCompleted;
        public event WriteStreamClosedEventHandler WriteStreamClosed;

        public void OpenReadAsync(Uri address)
        {
            Send(_http.GetAsync(address, _cancel.Token), (result, error) => OpenReadCompleted?.Invoke(this, new OpenReadCompletedEventArgs(result, error)));
        }

        // Gives a stream whose closing POSTs what was written to it.
        public void OpenWriteAsync(Uri address)
        {
            WriteStream stream = new WriteStream(this, address);
            _dispatcher.BeginInvoke(() => OpenWriteCompleted?.Invoke(this, new OpenWriteCompletedEventArgs(stream)));
        }

        public void CancelAsync()
        {
            // The token is never replaced, so every later request from this client is cancelled
            // too. Its completion also reports Cancelled as false. Silverlight's CancelAsync
            // cancels only the pending call and reports Cancelled true.
            _cancel.Cancel();
        }

        async void Send(Task<HttpResponseMessage> request, Action<Stream, Exception> completed)
        {
            Stream result = null;
            Exception error = null;
            try
            {
                // A failing HTTP status arrives as an HttpRequestException here, where Silverlight
                // gives a WebException.
                result = await (await request.ConfigureAwait(false)).EnsureSuccessStatusCode().Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                error = e;
            }
            _dispatcher.BeginInvoke(() => completed(result, error));
        }

        class WriteStream : MemoryStream
        {
            readonly WebClient _client;
            readonly Uri _address;

            public WriteStream(WebClient client, Uri address)
            {
                _client = client;
                _address = address;
            }

            protected override void Dispose(bool disposing)
            {
                if (CanRead)
                {
                    _client.Send(_http.PostAsync(_address, new ByteArrayContent(ToArray()), _client._cancel.Token),
                        (result, error) => _client.WriteStreamClosed?.Invoke(_client, new WriteStreamClosedEventArgs(error)));
                }
                base.Dispose(disposing);
            }
        }
    }

    public class OpenReadCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly Stream _result;

        internal OpenReadCompletedEventArgs(Stream result, Exception error) : base(error, false, null)
        {
            _result = result;
        }

        public Stream Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _result;
            }
        }
    }

    public class OpenWriteCompletedEventArgs : OpenReadCompletedEventArgs
    {
        internal OpenWriteCompletedEventArgs(Stream result) : base(result, null)
        {
        }
    }

    public class WriteStreamClosedEventArgs : EventArgs
    {
        internal WriteStreamClosedEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
