/*
 * Initialize replaces Instance with a new T, runs its init, and returns it.
 */
namespace Belravio
{
    public class SimpleManagerBase<T> : ManagerBase<T> where T : SimpleManagerBase<T>, new()
    {
        public static T Initialize()
        {
            Instance = new T();
            Instance.init();
            return Instance;
        }
    }
}
