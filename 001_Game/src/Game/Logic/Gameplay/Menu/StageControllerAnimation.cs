/*
 * Drives one stage's visuals by playing named Animator states, spawning a particle prefab under
 * the stage, playing UI clips loaded from Resources, and filling in a grade view. Initialize must
 * run before anything else, because it caches the Animator that every public method uses and hides
 * the grade view. The effect spawned by StageBuy or StageActivated is kept in _lastFx so that both
 * completion methods can destroy it. StageCompleted also shakes the camera and sets the grade 1.5
 * seconds later with true, while StageCompletedIdle sets it at once with false.
 */
using System;
using System.Collections;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.UI;
using UnityEngine;

namespace Game.Logic.Gameplay.Menu
{
  public class StageControllerAnimation : MonoBehaviour
  {
    private const string STAGES_UNLOCKED = "StagesUnlocked";
    private const string STAGES_LOCKED = "StagesLocked";
    private const string STAGES_BUY = "StagesBuy";
    private const string STAGES_BOUGHT = "StagesBought";
    private const string STAGES_BUILD = "StagesBuild";
    private const string STAGES_COMPLETED = "StagesCompleted";
    private const string STAGES_COMPLETED_IDLE = "StagesCompletedIdle";
    private const string COMPLETE_STAGE_SOUND = "Place_model";
    private const string STAGES_UNLOCKED_SOUND = "New_spot_SFX";
    private Animator animator;
    private GradeViewController _gradeViewController;
    private GameObject _lastFx;

    /// <summary>
    /// Until this runs, animator is null and any Play call fails; the grade view stays hidden until
    /// a completion method sets a grade.
    /// </summary>
    public void Initialize(GradeViewController gradeViewController)
    {
      this._gradeViewController = gradeViewController;
      if ((UnityEngine.Object) this._gradeViewController != (UnityEngine.Object) null)
        this._gradeViewController.Hide();
      this.animator = this.GetComponent<Animator>();
    }

    public void StageLocked() => this.animator.Play("StagesLocked");

    public void StageUnlocked()
    {
      this.animator.Play("StagesUnlocked");
      StageControllerAnimation.PlaySound("New_spot_SFX");
    }

    public void StageActivated()
    {
      this.animator.Play("StagesBuild");
      this.SpawnFX("FXRayBase");
    }

    public void StageBuy()
    {
      this.animator.Play("StagesBuy");
      this.SpawnFX("FXRayBase");
    }

    public void StageBought() => this.animator.Play("StagesBought");

    /// <summary>
    /// The grade is set by a coroutine, so if this component is destroyed or its object is
    /// deactivated within the 1.5 seconds, the grade is never shown.
    /// </summary>
    public void StageCompleted(int grade)
    {
      // Unity's overloaded null check also skips an effect that has already been destroyed, so
      // calling this twice is harmless.
      if ((UnityEngine.Object) this._lastFx != (UnityEngine.Object) null)
        UnityEngine.Object.Destroy((UnityEngine.Object) this._lastFx);
      TaskConfiguredManager.Instance.Execute("ShakeCamera", new
      {
        intensity = 0.8f
      });
      this.animator.Play("StagesCompleted");
      StageControllerAnimation.PlaySound("Place_model");
      this.StartCoroutine(this.WaitAndShowGrade(1.5f, grade));
    }

    private IEnumerator WaitAndShowGrade(float duration, int grade)
    {
      yield return new WaitForSeconds(duration);
      if ((UnityEngine.Object) this._gradeViewController != (UnityEngine.Object) null)
        this._gradeViewController.SetGrade(grade, true);
    }

    public void StageCompletedIdle(int grade)
    {
      if ((UnityEngine.Object) this._lastFx != (UnityEngine.Object) null)
        UnityEngine.Object.Destroy((UnityEngine.Object) this._lastFx);
      this.animator.Play("StagesCompletedIdle");
      if (!((UnityEngine.Object) this._gradeViewController != (UnityEngine.Object) null))
        return;
      this._gradeViewController.SetGrade(grade, false);
    }

    /// <summary>
    /// The prefab's own position and rotation become local values under the stage, because
    /// SetParent is called with worldPositionStays false.
    /// </summary>
    private void SpawnFX(string prefabName)
    {
      string path = "Particles/Map/" + prefabName;
      GameObject prefabAsGameObject = AssetsManager.LoadPrefab(path);
      GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefabAsGameObject, prefabAsGameObject.transform.position, prefabAsGameObject.transform.rotation);
      // Only the most recent instance is held here, so the completion methods destroy just that
      // one.
      this._lastFx = gameObject;
      gameObject.transform.SetParent(this.transform, false);
    }

    /// <summary>
    /// The clip name is appended to the Resources folder "AudioClips/Fx/", so "Place_model" loads
    /// "AudioClips/Fx/Place_model".
    /// </summary>
    private static void PlaySound(string buySpotSoundFxName) => MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + buySpotSoundFxName));
  }
}
