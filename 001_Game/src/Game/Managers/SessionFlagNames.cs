/*
 * Session flag keys; the enum has a single value.
 */
namespace Game.Managers
{
    public enum SessionFlagNames
    {
        FREESTYLE_VOXEL_PLACED
    }
}
