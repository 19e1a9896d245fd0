// Stand-in for the game's LoopScrollRect fork's LoopVerticalScrollRect: the loop list scrolling top to bottom (SDK stand-in, see README).
namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override int Axis
        {
            get { return 1; }
        }

        protected override void Awake()
        {
            base.Awake();
            horizontal = false;
            vertical = true;
        }
    }
}
