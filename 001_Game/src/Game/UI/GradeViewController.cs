/*
 * Displays a star-style grade as a row of icons, with a greyed placeholder per slot. Animated
 * display scales each earned icon in from zero, one after another with growing delays. Hide
 * deactivates the view and shrinks every icon and placeholder to zero, so the next display starts
 * from an empty state.
 */
using Garvotor.Tweening;
using Garvotor.Utils.Pooling;
using UnityEngine;
using Game.Utils.Collections;

namespace Game.UI
{
	public class GradeViewController : MonoBehaviour
	{
		/// <summary>
		/// Delay between successive icons and before the first, e.g. icons 0, 1 and 2 start at 0.5
		/// s, 1.0 s and 1.5 s.
		/// </summary>
		const float DELAY_PER_GRADE = 0.5f;

		public GameObject[] GradesIcons;
		public GameObject[] GradesDisabled;

		public void SetGrade(int grade, bool anim = true)
		{
			gameObject.SetActive(true);
			Debug.LogFormat("Show {0} stars", grade);
			ShowGrade(grade, anim);
		}

		protected virtual void ShowGrade(int grade, bool anim)
		{
			for (int i = 0; i < GradesIcons.Length; ++i)
			{
				// Every icon is reset to zero scale first, so icons beyond the grade stay
				// invisible.
				GradesIcons [i].transform.localScale = Vector3.zero;
				if (i < grade)
				{
					if (anim)
						EnableGradeIcon(GradesIcons[i], DELAY_PER_GRADE + i * DELAY_PER_GRADE);
					else
					{
						GradesDisabled [i].SetActive(false);
						GradesIcons [i].transform.localScale = Vector3.one;
					}

				}

				// Without animation, every slot's disabled placeholder is switched on at full
				// scale after the earned-grade branch above has run.
				if (!anim)
				{
					GradesDisabled [i].SetActive(true);
					GradesDisabled [i].transform.localScale = Vector3.one;
				}
			}


		}

		void EnableGradeIcon(GameObject gradeGO, float delay)
		{
			gradeGO.transform.localScale = Vector3.zero;
			// Each tween lasts 0.8 s with BackIn easing and is offset by the per-icon delay.
			TweenScale.Begin(gradeGO, 0.8f, Vector3.one * 1f)
				.SetDelay(delay)
				.SetPlayMethod(Tweener.Method.BackIn);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			GradesIcons.ForEach(go => go.transform.localScale = Vector3.zero);
			GradesDisabled.ForEach(go => go.transform.localScale = Vector3.zero);
		}
	}
}
