// Stand-in for the game's LoopScrollRect fork's LoopHorizontalScrollRect: the loop list scrolling left to right (SDK stand-in, see README).
namespace UnityEngine.UI
{
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override int Axis
        {
            get { return 0; }
        }

        protected override void Awake()
        {
            base.Awake();
            horizontal = true;
            vertical = false;
        }
    }
}
