namespace Game.UI.Popups.UserInfoCheatPopup
{
    /// <summary>
    /// Lists four screen corners plus a value meaning no position.
    /// </summary>
    public enum InputPosition
    {
        NO_POSITION,
        UP_LEFT,
        UP_RIGHT,
        DOWN_LEFT,
        DOWN_RIGHT
    }
}
