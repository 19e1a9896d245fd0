/*
 * Three string constants, each naming one resource by a fixed key.
 */
namespace Garvotor.Tasks
{
    public class TaskResources
    {
        public const string MAIN_CAMERA = "mainCamera";
        public const string INPUT_FACADE = "inputFacade";
        public const string ITEM = "item";
    }
}
