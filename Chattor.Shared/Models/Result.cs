/*
 * Generic reply wrapper holding a success flag, an error message and a payload of type T.
 */
namespace Chattor.Shared.Models
{
    public class Result<T>
    {
        public bool Succesful { get; set; }
        public string ErrorMessage { get; set; }
        public T Data { get; set; }
    }    
}
