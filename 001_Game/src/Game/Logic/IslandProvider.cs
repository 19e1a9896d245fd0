/*
 * Maps a challenge definition to a string through per-type resolvers: Configure binds stage
 * challenges to their island id, social challenges to their sound track name, and the base type to
 * a fixed "island1". GetIsland looks up the resolver for the definition's exact runtime type and
 * falls back to the base binding when none is registered.
 */
using System;
using Game.GameData;
using Game.Utils.Infrastructure.ObjectResolver;
using Assets.Scripts.Game.Data.Challenge;
using Game.GameData;

namespace Game.Logic
{
    class IslandProvider : Provider<ChallengeDefinition> {
        public IslandProvider () {
        }

        public string GetIsland(ChallengeDefinition definition) {
            // Lookup is by exact type, so a subclass of StageChallengeDefinition with no binding
            // of its own gets "island1".
            ValueResolver<ChallengeDefinition> reso = Resolvers.ContainsKey(definition.GetType()) ? Resolvers[definition.GetType()] : Resolvers[typeof(ChallengeDefinition)];
            return reso.Resolve(definition) as string;
        }

        protected override void Configure() {
            Bind(typeof(StageChallengeDefinition)).To(new StageChallengeValueResolver());
            Bind(typeof(SocialChallengeDefinition)).To(new SocialChallengeValueResolver());
            Bind(typeof(ChallengeDefinition)).To(new ValueResolver<ChallengeDefinition>.DefaultValueResolver("island1"));
        }
    }

    class StageChallengeValueResolver : ValueResolver<ChallengeDefinition> {
        public StageChallengeValueResolver() {
        }

        public override object Resolve(ChallengeDefinition definition) {
            return (definition as StageChallengeDefinition).Stage.Island.Id;
        }

        public override Type GetType() {
            return typeof(StageChallengeDefinition);
        }
    }

    class SocialChallengeValueResolver : ValueResolver<ChallengeDefinition> {
        public SocialChallengeValueResolver() {
        }

        public override object Resolve(ChallengeDefinition definition) {
            return (definition as SocialChallengeDefinition).SoundTrackName;
        }

        public override Type GetType() {
            return typeof(StageChallengeDefinition);
        }
    }
}
