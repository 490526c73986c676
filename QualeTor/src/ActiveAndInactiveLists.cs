using System;
using System.Collections.Generic;

namespace QualeTor
{
    /// <summary>
    /// Items move between the lists by node, so the same instances are reused; DispenseNextFree
    /// grows the pool by one when it runs dry.
    /// </summary>
    public class ActiveAndInactiveLists<T> 
        where T : class
    {
        public LinkedList<T> active;
        LinkedList<T> inActive;

        /// <summary>
        /// Delegate to allow type to have unknown constructor
        /// </summary>
        /// <returns>Instance of Type - used for caching</returns>
        public delegate T CreateInstanceOfItem();
        private CreateInstanceOfItem createInstanceOfT;

        /// <summary>
        /// How many are currently inactive and available by this collection.
        /// Allows client to create the necessary amount, if none left.
        /// </summary>
        public int NumberAvailable { get { return inActive.Count; } }
        int maxmimumNumberUsedSoFar;
        public int MaxUsedSoFar { get { return maxmimumNumberUsedSoFar; } }

        /// <summary>
        /// Initialises lists and numbers of particles in Active and InActive lists.
        /// Use this initialiser when you require more control over UnInitialised particles.
        /// </summary>
        /// <param name="startingAmount">Number of particles in Inactive list when initialisation completed.</param>
        public ActiveAndInactiveLists(CreateInstanceOfItem createNewInstance, int startingAmount)
        {
            createInstanceOfT = createNewInstance;
            active = new LinkedList<T>();
            inActive = new LinkedList<T>();
            maxmimumNumberUsedSoFar = 0;
            for (int i = 0; i < startingAmount; i++)
            {
                this.ExpandAvailableNumberOfItem();
            }
        }


        /// <summary>
        /// Never returns null from an empty pool: one new instance is created first, so the pool
        /// size only grows.
        /// </summary>
        public T DispenseNextFree()
        {
            if (this.NumberAvailable == 0)
                this.ExpandAvailableNumberOfItem();

            LinkedListNode<T> node = inActive.Last;
            inActive.RemoveLast();
            active.AddLast(node);

            // Tracks the peak number in use, which shows how large startingAmount needs to be.
            if (active.Count > maxmimumNumberUsedSoFar)
                maxmimumNumberUsedSoFar = active.Count;

            return node.Value;
        }

        /// <summary>
        /// Moves every active item back without resetting it; callers must reinitialise dispensed
        /// items themselves.
        /// </summary>
        public void ClearAll()
        {
            while (active.Count > 0)
            {
                LinkedListNode<T> node = active.Last;
                active.RemoveLast();
                inActive.AddLast(node);
            }
        }

        private void ExpandAvailableNumberOfItem()
        {
            T typeInstrance = createInstanceOfT();
            inActive.AddLast(new LinkedListNode<T>(typeInstrance));
        }
    }

}
