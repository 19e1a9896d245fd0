/*
 * Empty CameraController subclass whose own type lets ModelPreviewManager find and toggle it.
 */
namespace Game.Logic.Gameplay.Constructor 
{
    public class ModelPreviewCameraController : CameraController
    {
    }
}
