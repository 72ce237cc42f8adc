/*
 * Wraps one HttpClient and turns each chat back-end endpoint into an async method. Each method
 * builds a relative URL from the nested Urls constants, sends a GET or POST, and on a success
 * status deserializes the JSON body with Newtonsoft.Json. Query values go in the URL, and POST
 * bodies come from JsonExtensions.SerializeObject. Failures mostly come back as null or false, but
 * only SendImage catches transport errors; the others let them propagate. Because every path is
 * relative, the HttpClient must already carry a BaseAddress and any headers the server expects.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Threading.Tasks;
using Chattor.Backend.Models;
using Chattor.Shared.Models;
using Newtonsoft.Json;


namespace Chattor.Shared
{
    public class ChatClient
    {
        /// <summary>
        /// Set once in a constructor and shared by every call; the factory constructor invokes the
        /// factory a single time.
        /// </summary>
        private HttpClient Client { get; }
        public ChatClient(Func<HttpClient> clientFactory)
        {
            Client = clientFactory();
        }

        public ChatClient(HttpClient client)
            => Client = client;

        public async Task<List<UserDto>> GetUsers(FilterParams filter)
        {
            // The free-text name is escaped and the numbers are inserted as they are. For example,
            // Name "a b", PerPage 20 and Page 1 give api/users/users?name=a%20b&perPage=20&page=1,
            // and a null Name gives name=.
            var response = await Client.GetAsync(Urls.GetUsers + $"?name={Uri.EscapeDataString(filter.Name ?? string.Empty)}&perPage={filter.PerPage}&page={filter.Page}");
            if (response.IsSuccessStatusCode)
            {
                var raw = await response.Content.ReadAsStringAsync();
                // The raw body is written to the console before it is deserialized.
                Console.WriteLine(raw);
                return JsonConvert.DeserializeObject<List<UserDto>>(raw);
            }
            // Any non-success status yields null, so callers must check the result before using
            // the list.
            return null;
        }


        public async Task<MessageDto> Send(SendMessageModel messageInfo)
        {
            // The text travels in the query string, escaped, with a null Content sent as empty;
            // the chat id is inserted as a plain number.
            var response = await Client.GetAsync(Urls.Send +
                $"?chatId={messageInfo.ChatId}&content={Uri.EscapeDataString(messageInfo.Content ?? string.Empty)}");
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<MessageDto>(await response.Content.ReadAsStringAsync());
            return null;
        }

        /// <summary>
        /// Filled only by SendImage when the POST throws; it keeps its last value until
        /// overwritten.
        /// </summary>
        public string ErrorMessage { get; set; }
        public async Task<MessageDto> SendImage(SendMessageModel message, byte[] image, string imagePath, Stream stream)
        {
            HttpResponseMessage response;
            // Base64 turns the bytes into text for the JSON body; 3 bytes become 4 characters.
            var data = Convert.ToBase64String(image);

            // Writes into the caller's model, so the passed message still carries the image data
            // after the call.
            message.ImageData = data;
            StringContent content = JsonExtensions.SerializeObject(message);
            try
            {
                response = await Client.PostAsync(Urls.SendImage, content);
            }
            catch (Exception e)
            {
                // Transport failures such as no connection or a timeout become a null result, with
                // the reason kept in ErrorMessage.
                ErrorMessage = e.Message;
                return null;
            }

            // An error status also gives null, but ErrorMessage is left unchanged.
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<MessageDto>(await response.Content.ReadAsStringAsync());
            return null;
        }

        public async Task<UserManagerResponse> Login(LoginModel model)
        {
            // Credentials are sent as a JSON body, and any non-success status returns null.
            var response = await Client.PostAsync(Urls.Login, JsonExtensions.SerializeObject(model));
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<UserManagerResponse>(await response.Content.ReadAsStringAsync());
            }
            return null;
        }

        public async Task<UserManagerResponse> Register(RegisterModel model)
        {
            var response = await Client.PostAsync(Urls.Register, JsonExtensions.SerializeObject(model));
            // A 400 response is still deserialized, so callers can read its Errors and Message;
            // any other failure returns null.
            if (response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.BadRequest)
            {
                return JsonConvert.DeserializeObject<UserManagerResponse>(await response.Content.ReadAsStringAsync());
            }
            return null;
        }

        public async Task<bool> RegisterDevice(string token)
        {
            // Success is judged by status alone, and the response body is ignored.
            var response = await Client.GetAsync(Urls.RegisterDevice + "?token=" + token);
            if (!response.IsSuccessStatusCode)
                return false;
            return true;
        }
        public async Task<bool> UnRegisterDevice(string token)
        {
            var response = await Client.GetAsync(Urls.UnRegisterDevice + "?token=" + token);
            if (!response.IsSuccessStatusCode)
                return false;
            return true;
        }
        public async Task<List<MessageDto>> GetMessages(int chatId, int skip = 0)
        {
            // skip is passed straight through, and 0 asks for the newest start; no page size is
            // sent.
            var response = await Client.GetAsync(Urls.GetMessages + $"?chatId={chatId}&skip={skip}");
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<List<MessageDto>>(await response.Content.ReadAsStringAsync());
            return null;
        }


        public async Task<List<ChatDto>> GetChats(int page = 0)
        {
            // page defaults to 0, so the first page is numbered 0 here.
            var response = await Client.GetAsync(Urls.GetChats + $"?page={page}");
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<List<ChatDto>>(await response.Content.ReadAsStringAsync());

            return null;
        }
        
        public async Task<ChatResult> CreateChat(List<int> members, string name)
        {
            // The chat name goes in the query, escaped, with null becoming empty, and the member
            // ids go as a JSON array body, for example [3,7].
            var response = await Client.PostAsync(Urls.CreateChat + "?name=" + Uri.EscapeDataString(name ?? string.Empty), JsonExtensions.SerializeObject(members));
            if (response.IsSuccessStatusCode)
            {
                // AlreadyExists on the result lets the caller tell a new chat from an existing
                // one.
                return JsonConvert.DeserializeObject<ChatResult>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                // On failure the error body is printed to the console and null is returned.
                Console.WriteLine(await response.Content.ReadAsStringAsync());
            }
            return null;
        }

        public async Task<bool> SetActive()
        {
            // Reports only whether the server accepted the call.
            var response = await Client.GetAsync(Urls.SetActive);
            if (!response.IsSuccessStatusCode)
                return false;
            return true;
        }

        public async Task<List<UserActivityInfo>> GetActiveUsers()
        {
            var response = await Client.GetAsync(Urls.GetActiveUsers);
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<List<UserActivityInfo>>(await response.Content.ReadAsStringAsync());
            return null;
        }

        public async Task<List<ChatDto>> GetChatRequests()
        {
            var response = await Client.GetAsync(Urls.GetChatRequests);
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<List<ChatDto>>(await response.Content.ReadAsStringAsync());

            return null;
        }

        public async Task<bool> AcceptChatRequest(int chatId)
        {
            // Returns true only on a success status; Decline below behaves the same way.
            var response = await Client.GetAsync(Urls.AcceptChatRequest + $"?chatId={chatId}");
            if (!response.IsSuccessStatusCode)
                return false;
            return true;
        }

        public async Task<bool> DeclineChatRequest(int chatId)
        {
            var response = await Client.GetAsync(Urls.DeclineChatRequest + $"?chatId={chatId}");
            if (!response.IsSuccessStatusCode)
                return false;
            return true;
        }

        /// <summary>
        /// Relative endpoint paths, resolved against the HttpClient's BaseAddress.
        /// </summary>
        private static class Urls
        {
            public const string Register = "api/auth/register";
            public const string Login = "api/auth/login";
            public const string RegisterDevice = "api/devices/register";
            public const string UnRegisterDevice = "api/devices/unregister";
            public const string GetMessages = "api/chat/messages";
            public const string GetChats = "api/chat/chats";
            public const string CreateChat = "api/chat/create";
            public const string Send = "api/chat/send";
            public const string SendImage = "api/chat/send/image";
            public const string SetActive = "api/chat/active/set";
            public const string GetActiveUsers = "api/chat/active/get";
            public const string GetChatRequests = "api/chatrequests";
            public const string AcceptChatRequest = "api/chatrequests/accept";
            public const string DeclineChatRequest = "api/chatrequests/decline";
            public const string GetUsers = "api/users/users";
        }
    }
}
