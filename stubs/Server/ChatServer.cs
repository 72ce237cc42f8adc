// Stand-in for Chattor's chat server and its push service (not part of the product): the routes ChatClient calls, kept in memory.
using System.ComponentModel.DataAnnotations;
using System.IdentityModel.Tokens.Jwt;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Security.Cryptography;
using Chattor.Backend.Models;
using Chattor.Shared;
using Chattor.Shared.Extensions;
using Chattor.Shared.Models;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace Chattor.Server
{
    public static class ChatServer
    {
        class User
        {
            public int Id;
            public string Email = "", UserName = "", Password = "";
            public HashSet<string> Devices = new();
            public DateTime? LastActive;
        }

        class Chat
        {
            public int Id;
            public string? Name;
            public bool IsGroup;
            public DateTime LastActivity;
            public Dictionary<int, bool> Members = new();
            public List<MessageDto> Messages = new();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Logging.AddFilter("Microsoft.AspNetCore.DataProtection", LogLevel.Error);
            var key = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));
            builder.Services.AddAuthorization();
            builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
            {
                o.MapInboundClaims = false;
                o.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    IssuerSigningKey = key,
                    NameClaimType = ClaimTypes.Name
                };
            });
            var app = builder.Build();

            var users = new List<User>();
            var chats = new List<Chat>();
            var images = new Dictionary<string, byte[]>();
            var pushes = new Dictionary<string, List<Dictionary<string, string>>>();
            long messageId = 0;
            var gate = new SemaphoreSlim(1);
            var root = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                await gate.WaitAsync();
                try { return await next(context); }
                finally { gate.Release(); }
            });
            var api = root.MapGroup("api").RequireAuthorization();

            bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
            bool In(Chat chat, int user, bool accepted) => chat.Members.TryGetValue(user, out var a) && a == accepted;
            Chat? Find(int chatId, int user, bool accepted) => chats.FirstOrDefault(c => c.Id == chatId && In(c, user, accepted));
            ChatDto Dto(Chat c) => new ChatDto
            {
                Id = c.Id,
                Name = c.Name,
                IsGroup = c.IsGroup,
                LastActivity = c.LastActivity,
                Users = c.Members.Keys.Select(i => users[i - 1].UserName).ToList(),
                LastMessage = c.Messages.LastOrDefault()
            };

            void Push(MessageDto message, IEnumerable<int> to, string sender, string? content)
            {
                var data = new Dictionary<string, string>
                {
                    ["message"] = JsonConvert.SerializeObject(message),
                    ["notification"] = JsonConvert.SerializeObject(new MessageNotification { Content = content, Sender = sender })
                };
                foreach (var token in to.SelectMany(i => users[i - 1].Devices))
                    (CollectionsMarshal.GetValueRefOrAddDefault(pushes, token, out _) ??= new()).Add(data);
            }

            IResult Send(ClaimsPrincipal user, int chatId, string? content, string? image)
            {
                var me = user.GetUserId();
                var chat = Find(chatId, me, true);
                if (chat == null)
                    return Results.NotFound();
                var message = new MessageDto
                {
                    Id = ++messageId,
                    SenderId = me,
                    ChatId = chat.Id,
                    Content = content,
                    Type = image == null ? MessageType.Text : MessageType.Image,
                    Sent = DateTime.UtcNow,
                    ThumbnailSource = image,
                    ImageSource = image,
                    SenderInfo = new SenderUserInfo { Id = me, UserName = user.GetSenderUserName() }
                };
                chat.Messages.Add(message);
                chat.LastActivity = message.Sent;
                Push(message, chat.Members.Keys.Where(i => i != me && chat.Members[i]), message.SenderInfo.UserName,
                    image != null && string.IsNullOrEmpty(content) ? "Photo" : content);
                return Results.Ok(message);
            }

            root.MapPost("api/auth/register", (RegisterModel model) =>
            {
                var errors = new List<ValidationResult>();
                var message = !Validator.TryValidateObject(model, new ValidationContext(model), errors, true)
                    ? string.Join(" ", errors.Select(e => e.ErrorMessage))
                    : model.Password != model.ConfirmPassword ? "Passwords do not match."
                    : users.Any(u => Same(u.Email, model.Email)) ? "Email is already taken."
                    : users.Any(u => Same(u.UserName, model.UserName)) ? "User name is already taken."
                    : null;
                if (message != null)
                    return Results.BadRequest(new UserManagerResponse { Message = message, Errors = errors.Select(e => e.ErrorMessage!) });
                users.Add(new User { Id = users.Count + 1, Email = model.Email, UserName = model.UserName, Password = model.Password });
                return Results.Ok(new UserManagerResponse { IsSuccess = true, Message = "User created." });
            });

            root.MapPost("api/auth/login", (LoginModel model) =>
            {
                var user = users.FirstOrDefault(u => Same(u.Email, model.Email) && u.Password == model.Password);
                if (user == null)
                    return Results.BadRequest(new UserManagerResponse { Message = "Wrong email or password." });
                var expires = DateTime.UtcNow.AddDays(30);
                var token = new JwtSecurityToken(
                    claims: new[] { new Claim("Id", user.Id.ToString()), new Claim(ClaimTypes.Name, user.UserName) },
                    expires: expires,
                    signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
                return Results.Ok(new UserManagerResponse
                {
                    IsSuccess = true,
                    Token = new JwtSecurityTokenHandler().WriteToken(token),
                    ExpireDate = expires,
                    UserId = user.Id
                });
            });

            api.MapGet("devices/register", (ClaimsPrincipal user, string token) =>
            {
                foreach (var u in users)
                    u.Devices.Remove(token);
                users[user.GetUserId() - 1].Devices.Add(token);
            });

            api.MapGet("devices/unregister", (ClaimsPrincipal user, string token) => users[user.GetUserId() - 1].Devices.Remove(token));

            api.MapGet("users/users", (ClaimsPrincipal user, string? name, int perPage, int page) =>
                users.Where(u => u.Id != user.GetUserId() && u.UserName.Contains(name ?? "", StringComparison.OrdinalIgnoreCase))
                    .Skip(page * perPage).Take(perPage).Select(u => new UserDto { Id = u.Id, UserName = u.UserName }).ToList());

            api.MapPost("chat/create", (ClaimsPrincipal user, string? name, List<int> members) =>
            {
                var me = user.GetUserId();
                var ids = members.Prepend(me).Distinct().ToList();
                if (ids.Count < 2 || ids.Any(i => i < 1 || i > users.Count))
                    return Results.BadRequest(new ChatResult { ErrorMessage = "Choose other existing users." });
                var existing = ids.Count == 2 ? chats.FirstOrDefault(c => !c.IsGroup && c.Members.Keys.ToHashSet().SetEquals(ids)) : null;
                if (existing != null)
                    return Results.Ok(new ChatResult { Succesful = true, AlreadyExists = true, Data = Dto(existing) });
                var chat = new Chat { Id = chats.Count + 1, Name = name, IsGroup = ids.Count > 2, LastActivity = DateTime.UtcNow };
                foreach (var i in ids)
                    chat.Members[i] = i == me;
                chats.Add(chat);
                var request = new MessageDto
                {
                    ChatId = chat.Id,
                    SenderId = me,
                    Content = SharedConstants.NewChatRequest,
                    AdditionalInfo = SharedConstants.NewChatRequest,
                    Sent = chat.LastActivity,
                    SenderInfo = new SenderUserInfo { Id = me, UserName = user.GetSenderUserName() }
                };
                Push(request, ids.Skip(1), request.SenderInfo.UserName, request.Content);
                return Results.Ok(new ChatResult { Succesful = true, Data = Dto(chat) });
            });

            api.MapGet("chat/chats", (ClaimsPrincipal user, int page) =>
                chats.Where(c => In(c, user.GetUserId(), true)).OrderByDescending(c => c.LastActivity)
                    .Skip(page * 50).Take(50).Select(Dto).ToList());

            api.MapGet("chatrequests", (ClaimsPrincipal user) => chats.Where(c => In(c, user.GetUserId(), false)).Select(Dto).ToList());

            api.MapGet("chatrequests/accept", (ClaimsPrincipal user, int chatId) =>
            {
                var chat = Find(chatId, user.GetUserId(), false);
                if (chat == null)
                    return Results.NotFound();
                chat.Members[user.GetUserId()] = true;
                return Results.Ok();
            });

            api.MapGet("chatrequests/decline", (ClaimsPrincipal user, int chatId) =>
                Find(chatId, user.GetUserId(), false)?.Members.Remove(user.GetUserId()) == true ? Results.Ok() : Results.NotFound());

            api.MapGet("chat/messages", (ClaimsPrincipal user, int chatId, int skip) =>
            {
                var chat = Find(chatId, user.GetUserId(), true);
                return chat == null ? Results.NotFound() : Results.Ok(chat.Messages.AsEnumerable().Reverse().Skip(skip).Take(50).ToList());
            });

            api.MapGet("chat/send", (ClaimsPrincipal user, int chatId, string? content) => Send(user, chatId, content, null));

            api.MapPost("chat/send/image", (ClaimsPrincipal user, SendMessageModel model) =>
            {
                var name = Guid.NewGuid() + ".jpg";
                images[name] = Convert.FromBase64String(model.ImageData);
                return Send(user, model.ChatId, model.Content, name);
            });

            api.MapGet("chat/active/set", (ClaimsPrincipal user) => users[user.GetUserId() - 1].LastActive = DateTime.UtcNow);

            api.MapGet("chat/active/get", () => users.Where(u => u.LastActive != null)
                .Select(u => new UserActivityInfo { UserId = u.Id, UserName = u.UserName, LastActive = u.LastActive!.Value }).ToList());

            root.MapGet("thumbs/{name}", (string name) =>
                images.TryGetValue(name, out var bytes) ? Results.File(bytes, "image/jpeg") : Results.NotFound());

            root.MapGet("api/push", (string token) => pushes.Remove(token, out var queue) ? queue : new());

            return app;
        }
    }
}
