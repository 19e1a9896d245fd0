/*
 * Fills one row of a ranking list with a player's name, avatar, position, grade icons and time. It
 * can also recolour the row to mark it as highlighted.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.Ranking;
using Garvotor.Localization;
using Garvotor.Utils.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class RankingItemView : MonoBehaviour
	{
		public TextMeshProUGUI PlayerNameText;
		public Image PlayerAvatarIcon;
		public TextMeshProUGUI PlayerPositionText;
		public List<GameObject> PlayerGrade;
		public Image BackgroudImage;
		public Image TimeBackground;
		public Image StarsBackground;
		public TextMeshProUGUI TimeText;
		public Color UsernamePositionAndTimeBackgroundColor;
		public Color BackgroundColor;
		public Color StarsContainerColor;
		public Color TimeFontColor;

		/// <summary>
		/// isActive only adds the highlight colours. Rows created without it keep the prefab's own
		/// colours.
		/// </summary>
		public void Initialize(RankingPlayer player, bool isActive)
		{
			SetItemData(player);
			SetTime(player.Time);
			if (isActive)
				SetActiveItem();
		}

		void SetActiveItem()
		{
			BackgroudImage.color = BackgroundColor;
			PlayerNameText.color = UsernamePositionAndTimeBackgroundColor;
			PlayerPositionText.color = UsernamePositionAndTimeBackgroundColor;
			TimeBackground.color = UsernamePositionAndTimeBackgroundColor;
			TimeText.color = TimeFontColor;
			StarsBackground.color = StarsContainerColor;
		}

		void SetItemData(RankingPlayer player)
		{
			PlayerNameText.text = player.Username;
			// The avatar is loaded as a Sprite through AssetsManager using the player's Avatar
			// value as the asset path.
			PlayerAvatarIcon.sprite = AssetsManager.Load<Sprite>(player.Avatar);
			PlayerPositionText.text = player.Position.ToString();
			// Counts down from the last icon and deactivates every icon whose index is at or above
			// the grade, e.g. with 3 icons and grade 1, indices 2 and 1 are hidden. A grade of 0
			// hides all icons, and a grade at or above the count hides none.
			for(var i = PlayerGrade.Count; i > player.Grade;i--)
				PlayerGrade[i-1].SetActive(false);

		}

		void SetTime(int time)
		{
			// Same minutes/seconds split as the stage stats, e.g. 75 gives 1 and 15.
			var labelsReplace = new Dictionary<string, object>()
			{
				{ "timeMin", Math.Truncate(time / 60f) },
				{ "timeSec", time % 60 },
			};

			LocalizationHelper.RefreshTemplateLabels(gameObject, labelsReplace);
		}
	}
}
