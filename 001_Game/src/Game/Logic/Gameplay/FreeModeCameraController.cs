/*
 * Camera controller for free mode: it registers itself as the free-mode state's camera on awake.
 * Looking from above shows the platform, and looking from beneath makes it half transparent.
 */
using Garvotor.Utils;
using Game.Facades;

namespace Game.Logic.Gameplay
{
    public class FreeModeCameraController : CameraController
    {
        protected override void OnAwake()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateFreeMode().Camera = this;
        }

        protected override void LookingFromAbove()
        {
            base.LookingFromAbove();
            AbstractFacade<FreeModeFacade>.Instance.GetPlatformController().Show();
        }

        protected override void LookingFromBeneath()
        {
            base.LookingFromBeneath();
            AbstractFacade<FreeModeFacade>.Instance.GetPlatformController().SetAlpha(0.5f);
        }
    }
}
