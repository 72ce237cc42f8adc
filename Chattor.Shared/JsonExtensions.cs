/*
 * Builds the JSON request bodies that ChatClient sends with its POST calls.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace Chattor.Shared
{
    public static class JsonExtensions
    {
        public static StringContent SerializeObject(object data)
        {
            // The Content-Type header becomes application/json; charset=utf-8.
            return new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }
    }
}
