/*
 * Singleton that drives an enum state machine. Initialization calls OnSetupStates, where
 * subclasses register logic objects with AddState. Start enters the default state if none was
 * entered yet, and each frame forwards Update to the current logic. SwitchToState trims covered UI
 * screens, exits the old logic and then enters the new one.
 */
using System.Collections.Generic;
using Garvotor.UI;
using UnityEngine;

namespace Garvotor.Utils
{
	public abstract class StateMachineMonoBehaviourSingleton<TSelf, TStateEnum, TStateLogic> : MonoBehaviourSingleton<TSelf>
		where TSelf : MonoBehaviour
		where TStateLogic : StateLogic<TStateEnum, TStateLogic>
	{
		private readonly Dictionary<TStateEnum, TStateLogic> states = new Dictionary<TStateEnum, TStateLogic>();

		public TStateEnum State { get; private set; }

		public TStateLogic StateLogic { get; private set; }

		protected abstract TStateEnum GetDefaultState();

		protected abstract void OnSetupStates();

		protected override void Initialize()
		{
			OnSetupStates();
		}

		protected virtual void Start()
		{
			if (StateLogic == null)
			{
				SwitchToState(GetDefaultState());
			}
		}

		protected virtual void Update()
		{
			if (StateLogic != null)
			{
				StateLogic.Update();
			}
		}

		protected void AddState<TLogic>(TStateEnum state) where TLogic : TStateLogic, new()
		{
			TLogic logic = new TLogic();
			// Registering a state again replaces its logic object.
			states[state] = logic;
			logic.Setup(state);
		}

		public void SwitchToState(TStateEnum state)
		{
			TStateLogic next;
			// An unregistered state is logged, and the current state is kept.
			if (!states.TryGetValue(state, out next))
			{
				Debug.LogErrorFormat("State {0} was not added to {1}", state, GetType().Name);
				return;
			}
			if (StateLogic != null)
			{
				if (MonoBehaviourSingleton<UIManager>.IsAvailable())
				{
					// Going back to the default state starts the game over: no screen of the states left stays.
					var startingOver = EqualityComparer<TStateEnum>.Default.Equals(state, GetDefaultState());
					MonoBehaviourSingleton<UIManager>.Instance.CloseCoveredScreens(startingOver ? 0 : 1);
				}
				StateLogic.Exit();
			}
			// Switching to the current state exits and re-enters the same logic object.
			State = state;
			StateLogic = next;
			next.Enter();
		}
	}
}
