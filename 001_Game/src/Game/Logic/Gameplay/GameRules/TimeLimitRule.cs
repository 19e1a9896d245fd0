/*
 * Keeps the game running while elapsed time stays under TimeLimit. The JSON factory builds it with
 * a LOSE result, and subclasses choose the clock by overriding ElapsedTime.
 */
using System;
using Game.Trades;
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class TimeLimitRule : BaseGameRule
    {
        public TimeLimitRule(float timeLimit, TimeExtension extension, RuleType.Result result) : base(result)
        {
            TimeLimit = timeLimit;
            Extension = extension;
        }

        public float TimeLimit { get; set; }
        public TimeExtension Extension { get; private set; }

        public static IGameRule Create(JSONNode properties)
        {
            return new TimeLimitRule(properties["time"].AsFloat, CreateExtension(properties["extension"]), RuleType.Result.LOSE);
        }

        protected static TimeExtension CreateExtension(JSONNode extension)
        {
            // Returns no extension when the node compares equal to null, so users of Extension
            // must handle null.
            if (extension == null)
            {
                return null;
            }
            return new TimeExtension(TimeSpan.FromSeconds(extension["time"].AsFloat), CostHelper.GetCost(extension["cost"]), extension["ads"].AsBool);
        }

        protected virtual float ElapsedTime(GameplayData data)
        {
            return data.TotalElapsedTime;
        }

        public override bool GameUpdate(GameplayData data)
        {
            // Example: a limit of 60 with 59.9 seconds elapsed keeps going, while exactly 60
            // returns false. TimeLimit has a public setter, so the limit can be changed after
            // creation.
            return ElapsedTime(data) < TimeLimit;
        }
    }
}
