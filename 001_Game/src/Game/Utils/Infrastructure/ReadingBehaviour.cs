/*
 * Four reading modes with underlying values 0 through 3 in declaration order.
 */
namespace Game.Utils.Infrastructure
{
    public enum ReadingBehaviour
    {
        Skip,
        Skim,
        Read,
        Halt
    }
}
