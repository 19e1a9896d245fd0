/*
 * Bundles the four callbacks that the free-mode screen invokes for back, preview correction, bomb
 * and Y-axis rotation. They can be set only through the constructor, so the set stays fixed once
 * the parameters are built.
 */
using Garvotor.UI;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using UnityEngine;

namespace Game.UI.FreeMode
{
	public class FreeModeScreenParameters : UIBaseParameters
	{
		public FreeModeScreenParameters(System.Action onBack, System.Action onSetCorrectPreview, System.Action onBomb, System.Action onRotateYAxis)
		{
			OnBack = onBack;
			OnSetCorrectPreview = onSetCorrectPreview;
			OnBomb = onBomb;
			OnRotateYAxis = onRotateYAxis;
		}

		public System.Action OnBack { get; private set; }
		public System.Action OnSetCorrectPreview { get; private set; }
		public System.Action OnBomb { get; private set; }
		public System.Action OnRotateYAxis { get; private set; }
	}
}
