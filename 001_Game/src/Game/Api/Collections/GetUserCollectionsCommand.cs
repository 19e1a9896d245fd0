/*
 * Fetches the user's collections and maps each entry of the reply's "collections" array to a
 * UserCollection; a missing or non-array field gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player;
using Game.Data.Player.Collections;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Collections
{
	public class GetUserCollectionsCommand : Command<List<UserCollection>>
	{
		public GetUserCollectionsCommand ()
		{
		}

		public override bool WaitForResponse { get { return false; } }

		/// <summary>
		/// With false here, a server error on this request does not abort all requests or show the
		/// restart popup in CommandHandler.HandleDomainError.
		/// </summary>
		public override bool FailFast { get { return false; } }

		public override IHttpRequest CreateRequest ()
		{
			string url = GetUrl ("users/{userId}/collections");
			return HttpRequestFactory.Get (url);
		}

		protected override List<UserCollection> MapResponse (JSONNode response)
		{
			var availableCollections = new List<UserCollection> ();

			JSONArray collectionsArray = response ["collections"].AsArray;
			if (collectionsArray != null) {
				availableCollections.AddRange (
					collectionsArray.Cast<JSONNode> ().Select (jsonNode => new UserCollection (jsonNode))
				);
			}
			return availableCollections;
		}
	}
}
