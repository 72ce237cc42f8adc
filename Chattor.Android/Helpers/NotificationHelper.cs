/*
 * Builds and posts a notification for a chat message that opens MainActivity when tapped. Each
 * CreateNotification call makes a new builder, and on Android 8.0+ it registers a channel under
 * the same ID the builder uses before posting. Any exception is caught and written to debug
 * output.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using Chattor.Droid;
using Chattor.Shared.Models;

namespace Chattor.Droid.Helpers
{
    public class NotificationHelper
    {
        /// <summary>
        /// Shared by the builder and the channel; on Android 8.0+ the two must match for the
        /// notification to be shown.
        /// </summary>
        public static string NOTIFICATION_CHANNEL_ID = "100";
        private Context mContext;
        private NotificationCompat.Builder mBuilder;

        public NotificationHelper()
        {
            // The application context is used, so the helper does not hold on to an activity.
            mContext = Android.App.Application.Context;
        }

        public void CreateNotification(string title, MessageDto message)
        {
            try
            {
                Intent intent = new Intent(mContext, typeof(MainActivity));
                // ClearTop closes any activities above an existing MainActivity in the task.
                intent.AddFlags(ActivityFlags.ClearTop);

                // With OneShot, the pending intent can be sent only once.
                PendingIntent pendingIntent = PendingIntent.GetActivity(mContext,
                    0, intent, PendingIntentFlags.OneShot);

                mBuilder = new NotificationCompat.Builder(mContext, NOTIFICATION_CHANNEL_ID);
                mBuilder.SetSmallIcon(2131165288);

                mBuilder.SetContentTitle(title).SetAutoCancel(true).SetContentTitle(title)
                    .SetContentText(message.Content).SetChannelId(NOTIFICATION_CHANNEL_ID)
                    .SetPriority((int)NotificationPriority.Max)
                    .SetVibrate(new long[] { })

                    .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))

                    .SetVisibility((int)NotificationVisibility.Public)

                    .SetSmallIcon(2131165289)
                    .SetContentIntent(pendingIntent);


                NotificationManager notificationManager =
                    mContext.GetSystemService(Context.NotificationService) as NotificationManager;

                // Channels exist only from API 26; on older versions the builder's priority and
                // defaults set the behaviour.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    NotificationImportance importance = NotificationImportance.High;

                    NotificationChannel mChannel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, title, importance);

                    mChannel.EnableLights(true);
                    mChannel.EnableVibration(true);
                    mChannel.SetShowBadge(true);
                    mChannel.Importance = NotificationImportance.High;

                    // The values alternate off and on durations in milliseconds, starting with a
                    // 100 ms wait.
                    mChannel.SetVibrationPattern(new long[] { 100, 200, 300, 400, 500, 400, 300, 200, 400 });

                    if (notificationManager != null)
                    {
                        mBuilder.SetChannelId(NOTIFICATION_CHANNEL_ID);
                        notificationManager.CreateNotificationChannel(mChannel);
                    }
                }
                // The fixed id 0 makes each new message replace the previous notification.
                notificationManager.Notify(0, mBuilder.Build());
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("CreateNotification can't " + ex.Message);
            }
        }
    }
}
