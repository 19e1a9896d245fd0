/*
 * Displays a grade either by animation or statically. With an Animator on this object and anim
 * set, it spawns the rating glow prefab as a child and plays the matching state on both animators;
 * otherwise it falls back to the base display.
 */
using System.Collections;
using Garvotor.Utils;
using UnityEngine;

namespace Game.UI
{
    public class AnimationGradeViewController : GradeViewController
    {
        protected override void ShowGrade(int grade, bool anim)
        {
            Animator gradeAnimator = GetComponent<Animator>();
            // With no Animator on this object, nothing is shown, not even the base display.
            if (gradeAnimator != null)
            {
                if (anim)
                {
                    GameObject glowGameObject =
                        Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Maps/StagesRatingGlow"),
                            transform);
                    var glowAnimator = glowGameObject.GetComponent<Animator>();
                    // Grade 3 gives the state name "grade_3", which both animators play.
                    var animName = string.Format("grade_{0}", grade);

                    StartCoroutine(AnimWithDelay(gradeAnimator, glowAnimator, animName));
                }
                else
                {
                    Destroy(gradeAnimator);
                    base.ShowGrade(grade, anim);
                }
            }
        }

        private IEnumerator AnimWithDelay(Animator gradeAnimator, Animator glowAnimator, string animName)
        {
            // Both Play calls are deferred to the end of the frame in which the glow was
            // instantiated, and then run back to back.
            yield return new WaitForEndOfFrame();
            glowAnimator.Play(animName);
            gradeAnimator.Play(animName);
        }
    }
}
