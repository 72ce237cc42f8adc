// Stand-in for Xamarin.Forms' Android platform: no renderer draws anything. Forms.Init makes
// Xamarin.Forms run headless on the main Looper, and the activity's Render() does what renderers
// would for the page on screen: creates it, sends it appearing and attaches its effects.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new Platform.Android.PlatformServices();
            Device.Info = new Platform.Android.DeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            Registrar.RegisterAll(Array.Empty<Type>());
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"[alert] {alert.Title}: {alert.Message} [{alert.Cancel}]");
                // Every alert is printed and answered false at once, as its cancel button would
                // answer; Xamarin.Forms on Android shows a dialog and waits for the user.
                alert.SetResult(false);
            });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView> { }

    public class FormsAppCompatActivity : Activity
    {
        Page shown;

        public Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            Application.Current = application;
            application.SendStart();
        }

        // Brings the current page on screen; call on the main thread.
        public Page Render()
        {
            var main = Application.MainPage;
            if (main == null)
                return null;
            ((IVisualElementController)main).IsPlatformEnabled = true;
            if (main is Shell shell)
                ((IShellContentController)shell.CurrentItem?.CurrentItem?.CurrentItem)?.GetOrCreateContent();
            var page = main is Shell s ? s.CurrentPage : main is NavigationPage n ? n.CurrentPage : main;
            if (page != shown)
            {
                ((IPageController)shown)?.SendDisappearing();
                shown = page;
            }
            if (page == null)
                return null;
            ((IVisualElementController)page).IsPlatformEnabled = true;
            ((IPageController)page).SendAppearing();
            AttachEffects(page);
            return page;
        }

        static void AttachEffects(Element element)
        {
            var controller = (IElementController)element;
            if (element.Effects.Count > 0 && controller.EffectControlProvider == null)
                controller.EffectControlProvider = new EffectControlProvider();
            foreach (var child in controller.LogicalChildren)
                AttachEffects(child);
        }

        class EffectControlProvider : IEffectControlProvider
        {
            readonly AView control = new AView();

            public void RegisterEffect(Effect effect)
            {
                if (effect is PlatformEffect platformEffect)
                {
                    platformEffect.SetContainer(new AViewGroup());
                    platformEffect.SetControl(control);
                }
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
        /// <summary>
        /// Fixed to Light here; Android reports the device's current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
        public Ticker CreateTicker() => new TimerTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 16;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, where Android looks up the named system color.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();
        /// <summary>
        /// Only printed here; Android opens the URI in a matching app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[open] {uri}");
        public void QuitApplication() { }
        /// <summary>
        /// Every view measures 100 by 20 here, whatever its content and constraints; Android
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Looper.MainLooper.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }
    }

    // The app's own storage: a folder under the user's local application data.
    class IsolatedStorageFile : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Chattor", "storage", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    class TimerTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    class DeviceInfo : Internals.DeviceInfo
    {
        /// <summary>
        /// Fixed to a 1080 by 1920 pixel screen at scale 3; Android reports the real display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
