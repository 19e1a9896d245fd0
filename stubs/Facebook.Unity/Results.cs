// Stand-in for the Facebook Unity SDK's Facebook.Unity result interfaces IResult, ILoginResult and IGraphResult (FB SDK 7.x API; SDK stand-in, see README).
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult { }
}
