/*
 * Drives the shiny hypercube animator, with a trigger that depends on completion when shown and a
 * separate trigger when hiding it.
 */
using UnityEngine;

public class CollectionHypercubeShinyView : MonoBehaviour
{
  public Animator HypercubeShinyAnimator;

  public void Animate(bool isComplete)
  {
    var animationPath = isComplete ? "Complete" : "IncompleteIdle";

    HypercubeShinyAnimator.SetTrigger(animationPath);
  }

  public void Hide()
  {
    HypercubeShinyAnimator.SetTrigger("Claimed");
  }
}
