/*
 * Coordinates the free-mode brush toggles. It passes the chosen brush type to the constructor and
 * keeps only one tooltip visible. It also drives an animator through trigger transitions between
 * the Paint, Add and Remove buttons. ActionButtonActive records which button was active last, at
 * index 0 for Paint, 1 for Add and 2 for Remove, so each change can fire the trigger named
 * "From_To".
 */
using Garvotor.Sound;
using Garvotor.UI;
using Game.Data.Player;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using System.Linq;
using UnityEngine;

namespace Game.UI.FreeMode
{
	public class EditionOptions : MonoBehaviour
	{
		public EditionOption[] Options;
		/// <summary>
		/// All three flags start false, so the first ChangeScale call finds no previous button and
		/// fires no trigger.
		/// </summary>
		public bool[] ActionButtonActive = new bool[3];

		public void OnOptionSelected(EditionOption option)
		{
			FreeModeFacade.Instance.Constructor().CurrentBrushType = option.BrushType;
			// Every option except the one just selected hides its tooltip, so at most one tooltip
			// from this menu is shown.
			foreach (var o in Options)
			{
				if (o != option)
					o.HideTooltip();
			}
		}
		
		public void Start()
		{
			GetComponent<Animator>().SetTrigger("Paint_Add");
		}

		public void ResetBoolActive()
		{
			for (int i = 0; i < ActionButtonActive.Length; i++)
			{
				ActionButtonActive[i] = false;
			}
		}

		public void SelectFirstOrDefault()
		{
			// First throws if no option uses the Attach brush type.
			Options.First(opt => opt.BrushType == BrushTypes.Attach).Select();
		}

		/// <summary>
		/// If Add was last active this fires "Add_Paint", if Remove it fires "Remove_Paint". It
		/// fires nothing if Paint was already active, then marks Paint as the only active button.
		/// </summary>
		public void ChangeScaleButtonAnimPaint()
		{
			if (ActionButtonActive[1])
			{
				GetComponent<Animator>().SetTrigger("Add_Paint");
			}
			else if (ActionButtonActive[2])
			{
				GetComponent<Animator>().SetTrigger("Remove_Paint");
			}

			ResetBoolActive();
			ActionButtonActive[0] = true;
		}
		
		/// <summary>
		/// Works like the Paint case: it fires the transition from the previous button to Add, then
		/// makes index 1 the only true flag.
		/// </summary>
		public void ChangeScaleButtonAnimAdd()
		{
			if (ActionButtonActive[0])
			{
				GetComponent<Animator>().SetTrigger("Paint_Add");
			}
			else if (ActionButtonActive[2])
			{
				GetComponent<Animator>().SetTrigger("Remove_Add");
			}
			
			ResetBoolActive();
			ActionButtonActive[1] = true;
		}
		
		/// <summary>
		/// Works like the Paint case: it fires the transition from the previous button to Remove,
		/// then makes index 2 the only true flag.
		/// </summary>
		public void ChangeScaleButtonAnimRemove()
		{
			if (ActionButtonActive[0])
			{
				GetComponent<Animator>().SetTrigger("Paint_Remove");
			}
			else if (ActionButtonActive[1])
			{
				GetComponent<Animator>().SetTrigger("Add_Remove");
			}
			
			ResetBoolActive();
			ActionButtonActive[2] = true;
		}
	}
}
