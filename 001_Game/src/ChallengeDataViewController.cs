/*
 * Fills a stage-result panel: it shows a grade through the linked grade view and pushes the stage
 * statistics into localized template labels. A loading indicator covers the panel while the
 * statistics are not yet known. Init with stats shows everything at once. InitPartial shows only
 * the grade and leaves the panel in its loading state, and ShowStats can be called later to reveal
 * the numbers.
 */
using System;
using System.Collections.Generic;
using Garvotor.Localization;
using Game.PlayerData;
using UnityEngine;

public class ChallengeDataViewController : MonoBehaviour
{
	public Game.UI.GradeViewController GradeViewController;

	public GameObject ChallengeDataContainer;
	public GameObject LoadingGO;

	/// <summary>
	/// Init always hides the loading object, so the container and loading object must be switched
	/// after it for the loading state to stick.
	/// </summary>
	public void InitPartial(int grade, bool anim)
	{
		// A null stats argument skips ShowStats, so only the grade is displayed here.
		Init(null, grade, anim);
		ChallengeDataContainer.SetActive(false);
		LoadingGO.SetActive(true);
	}

	public void Init(StageStats stats, int grade, bool anim)
	{
		HideLoading();
		GradeViewController.SetGrade(grade, anim);

		if (stats != null)
		{
			ShowStats(stats);
		}
	}

	public void ShowStats(StageStats stats)
	{
		ChallengeDataContainer.SetActive(true);

		// Seconds are split into whole minutes and remainder seconds, e.g. 125 gives timeMin 2 and
		// timeSec 5.
		var labelsReplace = new Dictionary<string, object>()
		{
			{ "voxels", stats.TotalVoxels },
			{ "combo", stats.MaxStreak },
			{ "errors", stats.Glitches },
			{ "missed", stats.Missed },
			{ "timeMin", Math.Truncate(stats.Seconds / 60f) },
			{ "timeSec", stats.Seconds % 60 },
		};
		LocalizationHelper.RefreshTemplateLabels(gameObject, labelsReplace);
	}

	public void HideLoading()
	{
		LoadingGO.SetActive(false);
	}
}
