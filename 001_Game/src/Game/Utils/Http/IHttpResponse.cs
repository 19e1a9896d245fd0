/*
 * Read-only HTTP response: status code, body text and headers looked up by name.
 */
namespace Game.Utils.Http
{
    public interface IHttpResponse
    {
        int StatusCode { get; }
        string Text { get; }

        string GetHeader(string name);
    }
}
