// Stand-in for the phone platform (Xamarin.Android/iOS), which can't be built here: the part of
// it that Xamarin.Forms' core needs to run the shared App: a main thread with its message loop,
// the platform services (idiom Phone) and the system resources that Application asks for.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>
    /// The main thread's message loop: work posted to it, awaits resumed on it, runs on the thread
    /// that calls RunUntilIdle.
    /// </summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        // Pool threads held by whoever started the app (a test runner), not by the app.
        readonly int heldPoolThreads = Enumerable.Range(0, 5).Min(_ => { Thread.Sleep(10); return BusyPoolThreads(); });
        public int ThreadId { get; } = Environment.CurrentManagedThreadId;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        /// <summary>
        /// Runs the action as the main thread, then posted work until none comes for a moment, no
        /// HTTP request is open and no other thread-pool work is queued or running.
        /// </summary>
        public void Run(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                RunUntilIdle();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        void RunUntilIdle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < deadline)
            {
                if (queue.TryTake(out var work, 100))
                    work();
                else if (HttpWatch.Open == 0 && ThreadPool.PendingWorkItemCount == 0 && BusyPoolThreads() <= heldPoolThreads)
                    return;
            }
        }

        static int BusyPoolThreads()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }
    }

    /// <summary>Counts the HTTP requests in flight, through the runtime's diagnostic events.</summary>
    class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int Open;

        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        public void OnNext(KeyValuePair<string, object> e) =>
            Interlocked.Add(ref Open, e.Key == "System.Net.Http.Request" ? 1 : -1);

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop) => this.loop = loop;

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != loop.ThreadId;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => "PhoneHost";

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public Color GetNamedColor(string name) => Color.Default;
        public void QuitApplication() => Environment.Exit(0);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            _ => 15
        };

        /// <summary>A rough text measure: the screen is text, so nothing is drawn.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 200), Math.Min(heightConstraint, 24)));

        public Ticker CreateTicker() => throw new NotSupportedException("No animations on a text screen.");
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public static class Platform
    {
        static bool started;

        /// <summary>Makes the calling thread the main thread and sets Xamarin.Forms up for it.</summary>
        public static MainLoop Init()
        {
            var loop = new MainLoop();
            if (!started)
            {
                started = true;
                HttpWatch.Start();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                Device.SetIdiom(TargetIdiom.Phone);
            }
            Device.PlatformServices = new PlatformServices(loop);
            return loop;
        }
    }
}
