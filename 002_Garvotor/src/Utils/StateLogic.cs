/*
 * Per-state behavior for a state machine. Setup binds the state value and runs Initialize once,
 * Enter resets stateUpdatesCount, and each Update increments the count before OnUpdateState, so
 * the first update after entering sees 1.
 */
namespace Garvotor.Utils
{
	public abstract class StateLogic<TStateEnum, TSelf> where TSelf : StateLogic<TStateEnum, TSelf>
	{
		protected int stateUpdatesCount;

		public TStateEnum State { get; private set; }

		public string Name
		{
			get { return State.ToString(); }
		}

		internal void Setup(TStateEnum state)
		{
			State = state;
			Initialize();
		}

		internal void Enter()
		{
			stateUpdatesCount = 0;
			OnEnterState();
		}

		internal void Update()
		{
			stateUpdatesCount++;
			OnUpdateState();
		}

		internal void Exit()
		{
			OnExitState();
		}

		protected virtual void Initialize()
		{
		}

		protected virtual void OnEnterState()
		{
		}

		protected virtual void OnUpdateState()
		{
		}

		protected virtual void OnExitState()
		{
		}
	}
}
