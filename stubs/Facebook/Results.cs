// Stand-in for the Facebook SDK's result types: what a call's callback receives.
namespace Facebook.Unity
{
	/// <summary>
	/// Unlike the Facebook SDK's IResult, this one has no ResultDictionary of the parsed answer.
	/// </summary>
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IShareResult : IResult { string PostId { get; } }

	class Result : ILoginResult, IAppInviteResult, IShareResult
	{
		public Result(string rawResult, string postId, bool cancelled, string error) { RawResult = rawResult; PostId = postId; Cancelled = cancelled; Error = error; }
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get; private set; }
		public string PostId { get; private set; }
	}
}
