/*
 * Contract for a screen part that can be told to hide itself.
 */
namespace Game.UI
{
    public interface IScreenModule
    {
        void Hide();
    }
}
