/*
 * Claims the daily reward for one day with a PUT that has an empty JSON body. The effects list
 * captured in GetEffects becomes the mapped result.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Api.Effects;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.DailyReward
{
	public class ClaimDailyRewardCommand : Command<List<IEffect>>
	{
		private readonly int _day;
		private List<IEffect> data;

		public ClaimDailyRewardCommand( int day )
		{
			_day = day;
		}

		public override IHttpRequest CreateRequest()
		{
			string url = GetUrl( "users/{userId}/dailyreward/claim/{0}", _day );
			return HttpRequestFactory.Put( url, new JSONClass() );
		}

		protected override List<IEffect> MapResponse( JSONNode response )
		{
			// Returns whatever GetEffects last stored, so the result is null until GetEffects has
			// run for a response.
			return data;
		}

		protected override IEnumerable<IEffect> GetEffects( JSONNode response )
		{
			var effects = base.GetEffects( response );
			// Copies the effects into a list, keeping them for MapResponse.
			data = effects.ToList(); 
			return effects;
		}
	}
}
