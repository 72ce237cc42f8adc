// Stand-in for the phone: starts the app and takes the user's typed commands (see README).
using System;
using Chattor.Device;

var url = Environment.GetEnvironmentVariable("CHATTOR_URL");
if (string.IsNullOrEmpty(url))
{
    Console.Error.WriteLine("Set CHATTOR_URL to the chat server's address, e.g. http://127.0.0.1:5080/");
    return 1;
}
var phone = new Phone(url);
phone.Start();
Console.WriteLine("Commands: N taps line N, 'N text' types into line N, refresh, back, quit.");
string command;
while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
    phone.Do(command.Trim());
return 0;
