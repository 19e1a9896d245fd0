/*
 * Claims a completed collection. The constructor looks the collection up on the local player, and
 * Validate requires it to be complete and not yet claimed. PreProcess marks it claimed locally
 * right after the PUT is handed off. The result is the list of effects from the server reply.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Api.Effects;
using Game.Data.Player.Collections;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Collections
{
	public class ClaimCollectionCommand : Command<List<IEffect>>
	{
		List<IEffect> data;
		UserCollection userCollection;

		public ClaimCollectionCommand (string collectionId)
		{
			InitializeCollection (collectionId);
		}

		void InitializeCollection (string collectionId)
		{
			userCollection = playerFacade.GetPlayer ().Collections.GetById (collectionId);
		}

		public override IHttpRequest CreateRequest ()
		{
			string url = GetUrl ("users/{userId}/collections/claim/" + userCollection.CollectionId);
			return HttpRequestFactory.Put (url, new JSONClass ());
		}

		protected override List<IEffect> MapResponse (JSONNode response)
		{
			// data is filled by GetEffects, which Command.Execute reaches through
			// ProcessDirectives before it calls MapResponse; for a null response GetEffects is not
			// called and this returns null.
			return data;
		}

		protected override Validation Validate ()
		{
			// Completion is checked first, so a collection that is incomplete reports NotAllowed
			// even if it is also marked claimed.
			if (!userCollection.IsCompleted) {
				return new Validation (RejectCause.NotAllowed);
			}

			if (userCollection.Claimed) {
				return new Validation (RejectCause.InvalidState);
			}

			return Validation.Ok;
		}

		protected override void PreProcess ()
		{
			userCollection.Claim ();
		}

		protected override IEnumerable<IEffect> GetEffects (JSONNode response)
		{
			var effects = base.GetEffects (response);
			data = effects.ToList ();
			return effects;
		}
	}
}
