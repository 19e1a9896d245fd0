/*
 * Popup that shows the player's current level in its template labels. It closes itself when its
 * animation raises the "finish" event, or when the Android back key is pressed.
 */
using Garvotor.Localization;
using Garvotor.UI;
using Game.Facades;
using Game.GameData;
using Game.Utils;
using System.Collections.Generic;

public class LevelUpPopUp : UIPopup
{
    const string POPUP_NAME = "LevelUpPopup";

    public AnimationEventListener AnimationEventListener;

    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>() { {"level" , PlayerFacade.Instance.GetUserLevel() } });
        // Registered on every init, so each showing closes when its animation ends.
        AnimationEventListener.AddAction("finish", Close);

    }

    public override void OnAndroidBackKey()
    {
        Close();
    }

}
