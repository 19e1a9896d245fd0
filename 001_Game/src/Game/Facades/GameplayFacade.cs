/*
 * Gives gameplay code one place to reach the gameplay state from the GameLogic singleton: its
 * constructor data and state, colour menu, camera, platform controller, streak and rush mode. It
 * also finds the active gameplay screen through the UIManager. The state is looked up again on
 * every call, so results follow whatever state is current.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Data.Player.Inventory;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.Menu;
using Game.UI;

namespace Game.Facades {

	public class GameplayFacade : AbstractFacade<GameplayFacade> {

		/// <summary>
		/// Reads the singleton on every access, so each method below may call GetGameStateGamePlay
		/// several times.
		/// </summary>
		private GameStateGamePlay GameStateGamePlay {
			get { return MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay(); }
		}

		public GameplayData GetGameplayData() {
			// Returns null when there is no gameplay state yet or it has no constructor.
			if (GameStateGamePlay != null && GameStateGamePlay.Constructor != null) {
				return GameStateGamePlay.Constructor.GameStateData;
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// Falls back to GameplayState.None under the same conditions, so callers can compare
		/// states without a null check.
		/// </summary>
		public GameplayState GetGameplayState() {
			if (GameStateGamePlay != null && GameStateGamePlay.Constructor != null) {
				return GameStateGamePlay.Constructor.GameStateData.State;
			}
			else {
				return GameplayState.None;
			}
		}

		public BaseVoxelConstructor GetConstructor() {
			return GameStateGamePlay.Constructor;
		}

		public VoxelColorsMenu GetColorsMenu() {
			return GameStateGamePlay != null ? GameStateGamePlay.Menu : null;
		}

		public GameCameraController GetCamera() {
			return GameStateGamePlay != null ? GameStateGamePlay.Camera : null;
		}

		public GameplayScreen GetGamePlayScreen() {
			return MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<GameplayScreen>("GameplayScreen");
		}

		/// <summary>
		/// Returns a fixed hex colour string.
		/// </summary>
		public string GetUncoloredDefault() {
			return "#999999";
		}

		public int GetCurrentStreak() {
			// Uses a hard cast, so this throws InvalidCastException unless the constructor is a
			// GameVoxelConstructor.
			return ((GameVoxelConstructor)GetConstructor()).GetCurrentStreak();
		}

		public bool IsInRushMode() {
			// The `as` cast yields null for any other constructor type, which makes this report
			// false.
			RushGameVoxelConstructor rushConstructor = GetConstructor() as RushGameVoxelConstructor;
			return rushConstructor != null && rushConstructor.IsInRushMode;
		}

		public PlatformController GetPlatformController() {
			return GetConstructor().UsherStrategy.GetPlatformController();
		}

	}

}
