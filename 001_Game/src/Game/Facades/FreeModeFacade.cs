/*
 * Gives free-mode code one place to reach the free-mode game state, its voxel constructor, camera
 * and platform controller. Each call fetches the current state again from the GameLogic singleton.
 */
using Garvotor.Utils;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;

namespace Game.Facades {

	public class FreeModeFacade : AbstractFacade<FreeModeFacade> {

		public FreeVoxelConstructor Constructor() {
			return MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateFreeMode().Constructor;
		}

		public FreeModeCameraController Camera() {
			// The `as` cast returns null when the state's camera is not a
			// FreeModeCameraController.
			return MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateFreeMode().Camera as FreeModeCameraController;
		}

		public GameStateFreeMode GameState() {
			return MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateFreeMode();
		}

		public PlatformController GetPlatformController() {
			// Reaches the platform controller through the constructor's usher strategy, so it
			// needs a non-null constructor and strategy.
			return Constructor().UsherStrategy.GetPlatformController();
		}
	
	}

}
