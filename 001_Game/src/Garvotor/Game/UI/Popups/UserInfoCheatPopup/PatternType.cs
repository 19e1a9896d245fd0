namespace Garvotor.Game.UI.Popups.UserInfoCheatPopup
{
    /// <summary>
    /// Lists two pattern types: Z and ForwardAndBackZ.
    /// </summary>
    public enum PatternType
    {
        Z,
        ForwardAndBackZ
    }
}
