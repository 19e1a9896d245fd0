/*
 * Lazily creates and caches one instance per facade subtype the first time Instance is read.
 */
namespace Game.Facades
{
    public abstract class AbstractFacade<T> where T : AbstractFacade<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}
