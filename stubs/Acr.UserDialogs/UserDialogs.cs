// Stand-in for Acr.UserDialogs (not served here): alerts and toasts are printed to standard output.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        // The toast last shown, so the device stand-in can offer its action.
        public ToastConfig LastToast { get; set; }

        public void Alert(string message) => Console.WriteLine($"[alert] {message}");

        public void Toast(ToastConfig config)
        {
            LastToast = config;
            Console.WriteLine($"[toast] {config.Message}");
        }
    }

    public class ToastConfig
    {
        public ToastConfig(string message) => Message = message;
        public string Message { get; }
        public TimeSpan Duration { get; set; }
        public ToastAction Action { get; set; }
    }

    public class ToastAction
    {
        public string Text { get; set; }
        public Action Action { get; set; }
    }
}
