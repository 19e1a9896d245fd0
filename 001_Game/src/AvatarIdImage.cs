/*
 * Loads the current player's avatar texture into myImage, once on Awake and again on each Refresh
 * call, choosing a male or female texture set by the profile's gender.
 */
using Game.Facades;
using Game.PlayerData;
using UnityEngine.UI;
using UnityEngine;
using Garvotor.Utils.Assets;

public class AvatarIdImage : MonoBehaviour {

    private const string AVATARS_SPRITES_PATH = "Avatar";
    private const string AVATARS_MALE_SPRITES_PREFIX = "AvatarMale";
    private const string AVATARS_FEMALE_SPRITES_PREFIX = "AvatarFemale";


    public RawImage myImage;

    protected PlayerFacade PlayerFacade
    {
        get { return Game.Facades.AbstractFacade<PlayerFacade>.Instance; }
    }

    void Awake()
    {
        SetAvatarIdImage();

    }

    public void Refresh()
    {
        SetAvatarIdImage();
    }

    void SetAvatarIdImage()
    {
        UserAvatar avatar = PlayerFacade.GetProfile().AvatarId;

        // Only the last character of the enum value's name is used as the index, so a value whose
        // name ends in "3" gives "3". Only a single trailing character can tell avatars apart.
        string avatarIndex = avatar.ToString().Substring(avatar.ToString().Length - 1, 1);
        string avatarPrefix = PlayerFacade.GetProfile().Gender == UserGender.MALE ? AVATARS_MALE_SPRITES_PREFIX : AVATARS_FEMALE_SPRITES_PREFIX;
        // For example, a female profile with index "3" loads "Textures/Avatar/AvatarFemale3".
        string avatarPath = string.Format("{0}{1}", "Textures/Avatar/", avatarPrefix + avatarIndex);

        Debug.Log("avatar path: " + avatarPath);

        myImage.texture = AssetsManager.Load<Texture>(avatarPath);
    }
}
