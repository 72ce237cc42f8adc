// Stand-in for the phone: hands the app's push service a token, launches the main activity, relays
// the pushes queued for its token on the server stand-in, shows the current page as numbered text
// lines and takes typed taps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Firebase.Messaging;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Chattor.Device
{
    public class Phone : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";
        readonly HttpClient server;
        readonly object screen = new object();
        List<(string Text, Action Tap, Action<string> Type)> lines = new List<(string, Action, Action<string>)>();
        FirebaseMessagingService messaging;
        FormsAppCompatActivity activity;
        string token;
        int requests;

        public Phone(string url)
        {
            server = new HttpClient { BaseAddress = new Uri(url) };
            DiagnosticListener.AllListeners.Subscribe(this);
            // Waiting for the app blocks a thread; answers must not wait for the pool to grow.
            ThreadPool.SetMinThreads(32, 32);
        }

        public FormsAppCompatActivity Activity => activity;
        public string Screen { get; private set; }

        public string Start()
        {
            var types = Assembly.Load("Chattor.Android").GetTypes();
            var service = types.Single(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(MessagingEvent)));
            messaging = (FirebaseMessagingService)Activator.CreateInstance(service);
            var tokenFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Chattor", "firebase-token");
            if (!File.Exists(tokenFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(tokenFile));
                // The token is a random GUID kept in a file, and OnNewToken runs only when that
                // file is first created; Firebase issues tokens itself and calls OnNewToken again
                // whenever one is replaced.
                File.WriteAllText(tokenFile, Guid.NewGuid().ToString("N"));
                messaging.OnNewToken(File.ReadAllText(tokenFile));
            }
            token = File.ReadAllText(tokenFile);

            var launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Looper.MainLooper.Start();
            Looper.MainLooper.Send(_ =>
            {
                activity = (FormsAppCompatActivity)Activator.CreateInstance(launcher);
                new Instrumentation().CallActivityOnCreate(activity, null);
            }, null);
            var shown = Show();
            Task.Run(RelayPushes);
            return shown;
        }

        // Runs a typed command: N taps line N, "N text" types into it, refresh, back.
        public string Do(string command)
        {
            lock (screen)
            {
                var toast = UserDialogs.Instance.LastToast;
                var parts = command.Split(' ', 2);
                Action action = null;
                if (command == "refresh")
                    action = () => Find<RefreshView>(activity.Render()).ForEach(r => r.IsRefreshing = true);
                else if (command == "back")
                    action = () => { if (!activity.Application.MainPage.SendBackButtonPressed()) Console.WriteLine("[back] nothing to go back to"); };
                else if (int.TryParse(parts[0], out var n) && n >= 1 && n <= lines.Count)
                    action = parts.Length == 1 ? lines[n - 1].Tap : lines[n - 1].Type == null ? null : (Action)(() => lines[n - 1].Type(parts[1]));
                if (action == null)
                {
                    Console.WriteLine($"[device] cannot do '{command}'");
                    return null;
                }
                Looper.MainLooper.Send(_ => action(), null);
                if (UserDialogs.Instance.LastToast == toast)
                    UserDialogs.Instance.LastToast = null;
                return Show();
            }
        }

        // Waits for the app to settle, then prints the current page as numbered lines.
        public string Show()
        {
            lock (screen)
            {
                Page page = null, last;
                do
                {
                    last = page;
                    Settle();
                    Looper.MainLooper.Send(_ => page = activity.Render(), null);
                } while (page != last);
                var text = new StringBuilder();
                Looper.MainLooper.Send(_ =>
                {
                    lines = new List<(string, Action, Action<string>)>();
                    text.AppendLine($"== {page?.Title} ==");
                    if (page != null)
                    {
                        Walk(page);
                        foreach (var item in page.ToolbarItems)
                            lines.Add(($"<{item.Text}>", ((IMenuItemController)item).Activate, null));
                    }
                    var toast = UserDialogs.Instance.LastToast;
                    if (toast?.Action != null)
                        lines.Add(($"<{toast.Action.Text}> ({toast.Message})", toast.Action.Action, null));
                }, null);
                for (var i = 0; i < lines.Count; i++)
                    text.AppendLine($"{i + 1,3}. {lines[i].Text}");
                Console.Write(text);
                return Screen = text.ToString();
            }
        }

        // Lines of views aligned to the right, or inside such a view, are marked so.
        void Walk(Element element, string right = "")
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is View view && view.HorizontalOptions.Alignment == LayoutAlignment.End)
                right = "        >> ";
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(text))
                        lines.Add((right + text, Tapper(label), null));
                    return;
                case Entry entry:
                    lines.Add(($"[{entry.Placeholder}] {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}", Tapper(entry), t => entry.Text = t));
                    return;
                case SearchBar bar:
                    lines.Add(($"[{bar.Placeholder}] {bar.Text}", Tapper(bar), t => bar.Text = t));
                    return;
                case Xamarin.Forms.Switch toggle:
                    lines.Add(($"({(toggle.IsToggled ? "on" : "off")})", () => toggle.IsToggled = !toggle.IsToggled, null));
                    return;
                case Button button:
                    lines.Add(($"{right}<{button.Text}>", ((IButtonController)button).SendClicked, null));
                    return;
                case ImageButton image:
                    var context = image.BindingContext;
                    var name = context?.GetType().GetProperties().FirstOrDefault(p => p.GetValue(context) == image.Command)?.Name;
                    lines.Add(($"{right}<{name ?? "image"}>", ((IButtonController)image).SendClicked, null));
                    return;
                case View picture when picture.GetType().GetProperty("Source")?.GetValue(picture) is UriImageSource image:
                    lines.Add(($"{right}[image {image.Uri}]", Tapper(picture), null));
                    return;
                case ItemsView items:
                    var source = items.ItemsSource?.Cast<object>().ToList();
                    if (source == null || source.Count == 0)
                    {
                        if (items.EmptyView is Element empty)
                            Walk(empty, right);
                        return;
                    }
                    foreach (var item in source)
                    {
                        var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                        var content = (View)template.CreateContent();
                        content.BindingContext = item;
                        Walk(content, right);
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, right);
        }

        // A tap on a view goes to the nearest tap gesture of it or its parents.
        static Action Tapper(View view)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                    return () => tap.SendTapped(v);
            return null;
        }

        static List<T> Find<T>(Element element) where T : Element
            => ((IElementController)element).LogicalChildren.SelectMany(Find<T>).Concat(element is T t ? new[] { t } : new T[0]).ToList();

        void Settle()
        {
            var quiet = Stopwatch.StartNew();
            var limit = Stopwatch.StartNew();
            while (quiet.ElapsedMilliseconds < 150 && limit.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(10);
                if (!Looper.MainLooper.IsIdle || Volatile.Read(ref requests) > 0)
                    quiet.Restart();
            }
        }

        async Task RelayPushes()
        {
            while (true)
            {
                await Task.Delay(300);
                try
                {
                    // Pushes are polled from the chat server every 300 ms for this device's token
                    // and handed to the service on a pool thread; on Android, Firebase delivers
                    // them to the service itself.
                    var pushes = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(await server.GetStringAsync("api/push?token=" + token));
                    foreach (var push in pushes)
                        messaging.OnMessageReceived(new RemoteMessage(push));
                    if (pushes.Count > 0)
                        Show();
                }
                catch (HttpRequestException e)
                {
                    Console.WriteLine($"[device] no push service: {e.Message}");
                }
            }
        }

        // Counts the app's HTTP requests in flight, so a page is shown once its answers are in.
        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) as HttpRequestMessage;
            if (request == null || request.RequestUri.AbsolutePath.EndsWith("api/push"))
                return;
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref requests);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref requests);
        }

        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
