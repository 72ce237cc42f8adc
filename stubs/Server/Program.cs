// Stand-in for Chattor's chat server (not part of the product): starts it, e.g. with --urls http://127.0.0.1:5080.
Chattor.Server.ChatServer.Create(args).Run();
