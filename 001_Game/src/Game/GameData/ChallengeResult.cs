/*
 * Carries the outcome of a finished challenge: its definition, win flag, reward effects and the
 * player's previous XP. Helper methods classify the challenge by the runtime type of its
 * definition. EmptyChallengeResult stands for a result with no outcome, optionally tied to a
 * definition.
 */
using System.Collections.Generic;
using Game.Api.Effects;

namespace Game.GameData
{
	public class EmptyChallengeResult : ChallengeResult
	{
		/// <summary>
		/// The base receives a null definition and the property is assigned afterwards. Won stays
		/// false, Effects null and PrevXp 0.
		/// </summary>
		public EmptyChallengeResult(ChallengeDefinition definition) : base(null, false, null, 0)
		{
			ChallengeDefinition = definition;
		}

		public static EmptyChallengeResult Create(ChallengeDefinition definition = null)
		{
			return new EmptyChallengeResult(definition);
		}
	}
	
    public class ChallengeResult
    {
        public List<IEffect> Effects;

        public ChallengeResult(ChallengeDefinition definition, bool won, List<IEffect> effects, int prevXp)
        {
            this.ChallengeDefinition = definition;
            this.Won = won;
            this.Effects = effects;
            this.PrevXp = prevXp;
        }
        
        public ChallengeDefinition ChallengeDefinition { get; protected set; }
        public bool Won { get; protected set; }
        public int PrevXp { get; protected set; }

        public bool IsStageChallenge()
        {
          return ChallengeDefinition is StageChallengeDefinition;
        }

        public bool IsRandomChallenge()
        {
	        return ChallengeDefinition is RandomChallengeDefinition;
        }
        
        public bool IsEmptyChallenge()
        {
	        return false;
        }
        
        /// <summary>
        /// Also true for a null definition, because the is checks return false on null, and for
        /// tutorial or daily-reward definitions.
        /// </summary>
        public bool HasNotDoneModel()
        {
	        return !IsRandomChallenge() && !IsStageChallenge();
        }
    }
}
