/*
 * Generic singleton manager that keeps a list of modules taken from ManagerModuleCache: Initialize
 * creates and inits the instance with its first module, and AddModule appends further ones, so
 * Initialize must run before any AddModule call.
 */
using System.Collections.Generic;

using Patterns.Unity;

namespace Belravio
{
    public class MultiModuleManagerBase<T, MT1> : ManagerBase<T>
        where T : MultiModuleManagerBase<T, MT1>, new()
        where MT1 : ManagerModule
    {
        public List<MT1> Modules = new List<MT1>();

        /// <summary>
        /// The new modifier hides the base Initialize, so callers here must name a first module
        /// type.
        /// </summary>
        public static new T Initialize<MT2>() where MT2 : MT1, new()
        {
            Instance = new T();
            Instance.init();

            MT2 module = ManagerModuleCache.GetModule<MT2>();
            Instance.Modules.Add(module);

            return Instance;
        }

        public static void AddModule<MT2>() where MT2 : MT1, new()
        {
            MT2 module = ManagerModuleCache.GetModule<MT2>();
            Instance.Modules.Add(module);
        }
    }
}
