/*
 * Carries the data a win popup needs: the challenge, blueprint, effects, stage results and the
 * callbacks to run on place or continue.
 */
using Garvotor.UI;
using Game.Api.Effects;
using Game.Data.Challenge;
using Game.Data.Player.Inventory;
using Game.GameData;
using System;
using System.Collections.Generic;

namespace Game.UI
{
	public class WinPopupParameters : UIPopupParameters
	{
		public ChallengeDefinition ChallengeDef;
		public List<IEffect> Effects;
		public BlueprintDefinition BpDef;
		public Action OnPlace;
		public Action OnContinue;
		public StageCompletedData StageCompletedData;
	}
}
