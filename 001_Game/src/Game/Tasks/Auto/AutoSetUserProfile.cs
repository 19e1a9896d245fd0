/*
 * Automated step that creates a fixed test profile through the commands manager in a single pass.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.PlayerData;
using Game.Utils;

namespace Game.Tasks.Auto
{
    public class AutoSetUserProfile : GameAutoSubtaskAbstract
    {
        public AutoSetUserProfile(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        protected override bool AutoEnabled()
        {
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            // Each run creates the same profile: name "AutoTest", male gender, the number 18, and
            // avatar C.
            GameInstances.commandsManager.CreateProfile("AutoTest", UserGender.MALE, 18, UserAvatar.AVATAR_C);
            yield return null;
        }
    }
}
