// Stand-in for the parts of Android, AndroidX and Firebase messaging that Chattor.Android calls. There is
// no phone here: notifications are printed, and activities and services are started by stubs/Device.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Library resource ids need no update: no library brings resources here.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }
}

namespace Android.Views
{
    public class View
    {
        public Drawable Background { get; set; } = new Drawable();
    }

    public class ViewGroup : View { }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { O = 26, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at Q in this stub; on Android, SdkInt is the running device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    // The main thread: runs what is posted to it, one at a time, and is the synchronization
    // context of the code it runs, so awaited continuations come back to it.
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        Thread thread;
        volatile bool running;

        public static Looper MainLooper { get; } = new Looper();

        public bool IsCurrentThread => Thread.CurrentThread == thread;
        public bool IsIdle => queue.Count == 0 && !running;

        public void Start()
        {
            lock (this)
            {
                if (thread != null)
                    return;
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public void Post(Action action) => Post(_ => action(), null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
            {
                d(state);
                return;
            }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            error?.Throw();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in queue.GetConsumingEnumerable())
            {
                running = true;
                try { d(state); }
                catch (Exception e) { Console.WriteLine($"[crash] {e}"); }
                running = false;
            }
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class Context
    {
        public const string NotificationService = "notification";
        static readonly NotificationManager notificationManager = new NotificationManager();

        /// <summary>
        /// Only NotificationService gives a manager here and any other name gives null; on Android,
        /// names such as "alarm" return their own system services.
        /// </summary>
        public object GetSystemService(string name) => name == NotificationService ? notificationManager : null;
    }

    public class Intent
    {
        public Intent(Context context, Type type) { }

        /// <summary>
        /// AddFlags ignores the flags in this stub; on Android it adds them to the intent and
        /// returns it.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
    }
}

namespace Android.App
{
    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
    }

    public class Activity : Context
    {
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
    }

    public class Service : Context { }

    // Starts activities as the system does.
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent
    {
        /// <summary>
        /// All arguments are ignored here and a bare PendingIntent is returned; Android's wraps the
        /// intent, so tapping the notification starts that activity.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
    }

    public enum NotificationPriority { Max = 2 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2 }

    public enum NotificationVisibility { Public = 1 }

    public enum NotificationImportance { High = 4 }

    public class Notification
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) => Importance = importance;

        public NotificationImportance Importance { get; set; }
        public void EnableLights(bool lights) { }
        public void EnableVibration(bool vibration) { }
        public void SetShowBadge(bool showBadge) { }
        public void SetVibrationPattern(long[] pattern) { }
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel) { }

        /// <summary>
        /// Prints the title and text and ignores the id; Android posts the notification, replacing
        /// any shown one with the same id.
        /// </summary>
        public void Notify(int id, Notification notification) => Console.WriteLine($"[notification] {notification.Title}: {notification.Text}");
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { }

            /// <summary>
            /// In this stub only the title and text setters keep their values; the icon, channel,
            /// priority, vibration, defaults, visibility, content intent and auto-cancel are
            /// dropped.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetChannelId(string channelId) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Notification Build() => notification;
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data;
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}
