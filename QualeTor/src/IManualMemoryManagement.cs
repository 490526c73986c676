using System.Linq;

namespace QualeTor
{
    /// <summary>
    /// Interface for objects that are using a 'double buffer'
    /// system to enable them to use both a new version (Update
    /// on the current thread calls this). When complete the
    /// Game class will call Delete which returns the object to
    /// its pool.
    /// 
    /// This is a way of managing memory very quickly. Allowing the
    /// game to continue objects do not need to go off and hit the
    /// global heap each time they need some memory. Organizing
    /// objects updates easier and much much faster.
    /// </summary>
    interface IManualMemoryManagement<T>
    {
        /// <summary>
        /// Called when update calls for a new object
        /// </summary>
        T NewInstance();
        
        /// <summary>
        /// Returns the object to the pool or deactivates it
        /// </summary>
        void Delete();

        /// <summary>
        /// Property that may return the region that the objects come from.
        /// </summary>
        int MemManager { get; }
    }
}
