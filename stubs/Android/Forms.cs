// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), headless: it does for
// Xamarin.Forms what a renderer would, without drawing. The pages it shows are made platform-enabled
// and sent Appearing and written to the console; alerts are written there too and answered with
// their accept button.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static PlatformServices services;

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            // As on a device, HOME is the app's private folder, and the files folder lies within.
            Environment.SetEnvironmentVariable("HOME", Path.Combine(AppContext.BaseDirectory, "data"));
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            services?.Dispose();
            Device.PlatformServices = services = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        static FormsAppCompatActivity()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(FormsAppCompatActivity), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"[alert] {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                alert.SetResult(alert.Accept != null);
            });
        }

        protected void LoadApplication(Application application)
        {
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage);
            };
            application.ModalPushed += (sender, e) => Show(e.Modal);
            application.ModalPopped += (sender, e) => Console.WriteLine($"[screen] {Describe(application.MainPage)}");
            Show(application.MainPage);
            application.SendStart();
        }

        static void Show(Page page)
        {
            Enable(page);
            Console.WriteLine($"[screen] {Describe(page)}");
            page.SendAppearing();
        }

        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            if (page is TabbedPage tabs)
                foreach (var child in tabs.Children)
                    Enable(child);
        }

        static string Describe(Page page) => page is TabbedPage tabs
            ? $"{page.GetType().Name} ({string.Join(", ", tabs.Children.Select(child => child.Title))})"
            : page.GetType().Name;
    }

    /// <summary> The app's main thread and its message loop, as Android's Looper runs them. </summary>
    public static class MainThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = new Thread(Loop) { IsBackground = true, Name = "main" };

        static MainThread() => thread.Start();

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Post(Action action) => queue.Add(action);

        public static T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
                return function();
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Context());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Console.WriteLine($"[crash] {e}"); }
            }
        }

        class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => MainThread.Post(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state) => Invoke(() => { callback(state); return 0; });
        }
    }

    class PlatformServices : IPlatformServices, IDisposable
    {
        readonly List<Timer> timers = new List<Timer>();

        public bool IsInvokeRequired => !MainThread.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, whereas Xamarin.Forms on Android reports the device's light
        /// or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

        public Ticker CreateTicker() => new IdleTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 14 : size == NamedSize.Medium ? 18 : size == NamedSize.Large ? 22 : 16;

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws in this stub, whereas Xamarin.Forms on Android returns the app's isolated
        /// storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[uri] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainThread.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
            lock (timers)
                timers.Add(timer);
        }

        public void QuitApplication() => throw new NotSupportedException();

        /// <summary>
        /// Returns an empty size request without measuring anything, whereas the Android platform
        /// measures the view's native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        /// <summary> Stops this app's timers, as the end of its process would. </summary>
        public void Dispose()
        {
            lock (timers)
                timers.ForEach(timer => timer.Dispose());
        }

        class IdleTicker : Ticker
        {
            /// <summary>
            /// Both bodies are empty in this stub, so the ticker never fires and Xamarin.Forms
            /// animations do not advance. The Android ticker steps them on each display frame.
            /// </summary>
            protected override void EnableTimer() { }

            protected override void DisableTimer() { }
        }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

namespace Android.App
{
    /// <summary> Plays Android's part at an app's start: the activity marked MainLauncher is created on the main thread. </summary>
    public static class Launcher
    {
        public static Activity Start(Assembly app) => MainThread.Invoke(() =>
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Create(null);
            return activity;
        });
    }

    public partial class Activity
    {
        internal void Create(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}
