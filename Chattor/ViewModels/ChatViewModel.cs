/*
 * Drives the chat screens. It loads chats, pending chat requests, users and messages through a
 * ChatClient built on the app's HTTP client, then copies each result into observable collections
 * that the pages bind to. Every user action is an ICommand created in the constructor, and most of
 * them navigate to a Shell route before calling the private loaders. Incoming messages arrive
 * through MessagingCenter and are applied on the main thread. SelectedChat is shared state: the
 * tap command sets it before GetMessages runs, and SendMessageCommand reads its Id, so a chat must
 * be chosen first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Chattor.Configuration;
using Chattor.Shared;
using Chattor.Shared.Models;
using Plugin.Media;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Chattor.ViewModels
{
    public class ChatViewModel : BaseViewModel
    {
        private ChatDto _selectedChat;
        /// <summary>
        /// Stream of the last photo taken. It stays open until it is uploaded with the message or
        /// replaced by the next photo.
        /// </summary>
        Stream stream;
        string _title;
        string _name;
        ChatClient client;
        string _message;
        string _imagePath;
        private string search;

        public ChatDto SelectedChat
        {
            get { return _selectedChat; }
            set
            {
                _selectedChat = value;
                OnPropertyChanged("SelectedChat");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Also raises HasImage, which is computed from this path, so the image preview and the
        /// send path switch together.
        /// </summary>
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                OnPropertyChanged("ImagePath");
                OnPropertyChanged("HasImage");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// These computed properties are not observed automatically, so NewChatRequests and IsGroup
        /// are raised by hand after Requests or SelectedUsers change. For example, two selected
        /// users make IsGroup true and one makes it false.
        /// </summary>
        public bool NewChatRequests => Requests.Any();
        public bool IsGroup => SelectedUsers.Count > 1;
        public bool HasImage => !string.IsNullOrEmpty(ImagePath);
        public ObservableCollection<ChatDto> Chats { get; set; } = new ObservableCollection<ChatDto>();

        public ObservableCollection<MessageDto> Messages { get; set; } = new ObservableCollection<MessageDto>();
        public ObservableCollection<UserDto> Users { get; set; } = new ObservableCollection<UserDto>();
        public ObservableCollection<UserDto> SelectedUsers { get; set; } = new ObservableCollection<UserDto>();
        public ObservableCollection<ChatDto> Requests { get; set; } = new ObservableCollection<ChatDto>();



        public ChatViewModel()
        {
            client = new ChatClient(App.GetHttpClient);

            RefreshCommand = new Command(async () =>
            {
                // IsBusy is reset on both exits so the refresh indicator stops even when there is
                // no internet access.
                IsBusy = true;
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    UserDialogs.Instance.Alert("Connect to internet!");
                    IsBusy = false;
                    return;
                }
                await GetChats();
                await GetRequests();
                IsBusy = false;
            });

            // Shows the chat page first and only then loads messages. GetMessages reads
            // SelectedChat, so it must be set before that call.
            ChatTappedCommand = new Command<object>(async (object data) =>
            {
                var chat = data as ChatDto;
                SelectedChat = chat;
                await Shell.Current.GoToAsync("chat");
                Title = chat.ToString();
                await GetMessages();
            });

            OpenSettingsPageCommand = new Command(async () =>
            {
                await Shell.Current.GoToAsync("settings");
            });

            SendMessageCommand = new Command(async () =>
            {
                var model = new SendMessageModel
                {
                    ChatId = SelectedChat.Id,
                    Content = Message,
                };
                MessageDto result = null;
                // With a photo attached, the file bytes, its path and the stream kept by
                // AppendImageCommand are sent together. The stream is disposed once the upload
                // call returns.
                if (HasImage)
                {
                    result = await client.SendImage(model, File.ReadAllBytes(ImagePath), ImagePath, stream);
                    stream.Dispose();
                }
                else
                {
                    result = await client.Send(model);

                }
                // A null result means the send failed. The alert shows the client's error text,
                // and the draft text and image are kept for another try.
                if (result == null)
                {
                    UserDialogs.Instance.Alert("Error: " + client.ErrorMessage);
                    return;
                }
                // Clearing ImagePath makes HasImage false, so the next send goes through the
                // text-only path.
                Message = "";
                ImagePath = "";
                Messages.Add(result);
            });

            CreateChatConfirmCommand = new Command(async () =>
            {
                // A single selected user makes a one-to-one chat, and more than one makes a group.
                // Name is passed either way.
                if (SelectedUsers.Count >= 1)
                {
                    var userIds = SelectedUsers.Select(u => u.Id).ToList();
                    var result = await client.CreateChat(userIds, Name);
                    if (result.Succesful)
                    {
                        await GetChats();
                        await Shell.Current.Navigation.PopAsync();
                        // Selection, user list and name are reset only after a successful create,
                        // so a failed attempt keeps the user's choices.
                        SelectedUsers.Clear();
                        Users.Clear();
                        Name = null;
                    }
                }
                else
                    UserDialogs.Instance.Alert("No user selected!");
            });

            CreateChatCommand = new Command(async () =>
            {
                await Shell.Current.GoToAsync("createchat");
                await GetUsers();
            });

            AddUserCommand = new Command<object>((object data) =>
            {
                var user = data as UserDto;
                // Moves the tapped user from the search results into the selection, so the same
                // user cannot appear in both lists.
                if (!SelectedUsers.Contains(user))
                {
                    SelectedUsers.Add(user);
                    Users.Remove(user);
                }
                OnPropertyChanged("IsGroup");
            });

            RemoveUserCommand = new Command<object>((object data) =>
            {
                var user = data as UserDto;
                if (SelectedUsers.Contains(user))
                {
                    SelectedUsers.Remove(user);
                    // The user goes back into Users only if no entry with the same Id is already
                    // there, for example after a search reloaded the list.
                    var contains = Users.FirstOrDefault(u => u.Id == user.Id) != null;
                    if (!contains)
                        Users.Add(user);
                }
                OnPropertyChanged("IsGroup");
            });

            OpenChatRequestsCommand = new Command(async () =>
            {
                await Shell.Current.GoToAsync("requests");
                await GetRequests();
            });

            AppendImageCommand = new Command(async () =>
            {
                // The media plugin must be initialized before its camera checks and TakePhotoAsync
                // are used.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    UserDialogs.Instance.Alert(":( No camera available.");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    Name = "photo.jpg",
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small
                });

                // TakePhotoAsync returns null when no photo is produced, for example if capture is
                // cancelled, and the current attachment is then left as it was.
                if (file == null)
                {
                    UserDialogs.Instance.Alert("null");
                    return;
                }
                ImagePath = file.Path;
                // The previous photo's stream is released before its replacement is kept, so only
                // one photo stream is held at a time.
                stream?.Dispose();
                stream = file.GetStream();
                OnPropertyChanged("HasImage");
            });

            AcceptChatRequestCommand = new Command<object>(async (object data) =>
           {
               var chat = data as ChatDto;
               // Requests are reloaded only when the server accepts. NewChatRequests is raised
               // either way so the badge reflects the current list.
               if (await client.AcceptChatRequest(chat.Id))
               {
                   await GetRequests();
               }
               OnPropertyChanged("NewChatRequests");
           });

            SearchCommand = new Command(async () =>
             {
                 await FilterUsers();
             });

            LogoutCommand = new Command(async () =>
             {
                 // The device token is unregistered before the stored credentials are cleared. The
                 // new shell then opens on the login page.
                 await client.UnRegisterDevice(Settings.AndroidDeviceToken);

                 Settings.AccessToken = null;
                 Settings.ExpireDate = DateTime.MinValue;
                 Settings.Username = null;
                 Settings.Password = null;
                 App.Current.MainPage = new AppShell(showLoginPage: true);
             });

            // Messages may arrive off the UI thread, so every change to bound collections is
            // marshalled to the main thread.
            MessagingCenter.Subscribe<object, MessageDto>(this, "Message", (sender, message) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A new-chat-request notice only refreshes the request list and shows a
                    // 15-second toast whose Open action runs OpenChatRequestsCommand. It never
                    // reaches the message list.
                    if (message.AdditionalInfo == SharedConstants.NewChatRequest)
                    {
                        GetRequests();
                        UserDialogs.Instance.Toast(new ToastConfig(SharedConstants.NewChatRequest)
                        {
                            Duration = TimeSpan.FromSeconds(15),
                            Action = new ToastAction
                            {
                                Text = "Open",
                                Action = () =>
                                {
                                    OpenChatRequestsCommand.Execute(null);
                                }
                            }
                        });
                        return;
                    }

                    // A message is appended only if its chat is the one currently open. The chat
                    // list entry's LastMessage is updated regardless, so previews stay current.
                    if (SelectedChat != null && message.ChatId == SelectedChat.Id)
                    {
                        Messages.Add(message);
                    }
                    var chat = Chats.FirstOrDefault(c => c.Id == message.ChatId);
                    if (chat != null)
                    {
                        chat.LastMessage = message;
                    }
                });
            });

            // Both loads start without being awaited, so the constructor returns before any data
            // arrives. GetChats reloads the requests again when it finishes.
            GetChats();
            GetRequests();
        }

        async Task FilterUsers()
        {
            await GetUsers(Search);
        }

        private async Task GetRequests()
        {
            var requests = await client.GetChatRequests();
            // The collection is cleared and refilled rather than replaced, so existing bindings to
            // Requests keep working.
            Requests.Clear();
            foreach (var request in requests)
            {
                Requests.Add(request);
            }
            OnPropertyChanged("NewChatRequests");
        }


        public ICommand SendMessageCommand { get; set; }
        public ICommand ChatTappedCommand { get; set; }
        public ICommand CreateChatCommand { get; set; }
        public ICommand AddUserCommand { get; set; }
        public ICommand RemoveUserCommand { get; set; }
        public ICommand CreateChatConfirmCommand { get; set; }
        public ICommand OpenChatRequestsCommand { get; set; }
        public ICommand AcceptChatRequestCommand { get; set; }
        public ICommand OpenSettingsPageCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand LogoutCommand { get; set; }
        public ICommand AppendImageCommand { get; set; }
        /// <summary>
        /// Every assignment runs SearchCommand, so typing triggers a user search on each change.
        /// </summary>
        public string Search
        {
            get => search;
            set
            {
                search = value;
                OnPropertyChanged("Search");
                SearchCommand.Execute(null);
            }
        }
        public ICommand SearchCommand { get; set; }

        private async Task GetUsers(string name = null)
        {
            var users = await client.GetUsers(new FilterParams { Page = 0, PerPage = 100, Name = name });
            // Results for a name that no longer matches Search are dropped, so a slow earlier
            // query cannot overwrite the results of a newer one.
            if (name != null && name != Search)
                return;
            Users.Clear();
            foreach (var user in users)
            {
                Users.Add(user);
            }
        }

        public async Task GetChats()
        {
            IsBusy = true;
            var chats = await client.GetChats(0);
            Chats.Clear();
            foreach (var chat in chats)
            {
                // Each chat is given the current user's name before it is added to the list.
                chat.CurrentUserName = App.UserName;
                Chats.Add(chat);
            }
            // IsBusy is cleared before the request list reloads, so the busy state covers only the
            // chat fetch.
            IsBusy = false;
            await GetRequests();
            
        }

        private async Task GetMessages()
        {
            IsBusy = true;
            // Messages is cleared before its count is read, so the offset passed is always 0 and
            // the whole chat is reloaded.
            Messages.Clear();
            var messages = await client.GetMessages(SelectedChat.Id, Messages.Count);
            // Sorted by Sent so the oldest message comes first, whatever order the server returns.
            var sortedMessages = messages.OrderBy(message => message.Sent);
            Messages.Clear();
            foreach (var message in sortedMessages)
            {
                Messages.Add(message);
            }
            IsBusy = false;
        }




    }
}
