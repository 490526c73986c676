/*
 * Keeps a fixed-size pool of integer slots with a queue of free slot indexes. ResetList marks
 * every slot inactive and queues indexes 0 up to the size minus one, and the counts read that
 * queue, so NumberActive is the size minus the queued count.
 */
using System.Collections.Generic;

namespace GameScreensAndMenus.Organism
{
    class ActiveList
    {
        const int InactiveIndex = -1;

        int maximumNumberOfItems;
        int[] listActiveAndInactive;

        Queue<int> nextFreeInactive;
        
        int[] listActive;

         public int MaxSize {
            get{return maximumNumberOfItems;}
         }

         public int NumberInactive
         {
             get { return nextFreeInactive.Count; }
         }

         public int NumberActive
         {
             get { return maximumNumberOfItems - nextFreeInactive.Count; }
         }

        //Should be virtual, so that this can be overloaded...
         public ActiveList(int MaximumNumberOfItems)
         {
             maximumNumberOfItems = MaximumNumberOfItems;

             listActiveAndInactive = new int[maximumNumberOfItems];
             // Capacity equals the pool size, the most that ResetList ever enqueues.
             nextFreeInactive = new Queue<int>(maximumNumberOfItems);

             listActive = new int[maximumNumberOfItems];

             ResetList();
         }

         
        /// <summary>
        /// This clears the queue and enqueues every index again.
        /// </summary>
        public void ResetList()
        {
            // Clearing first means a reset never queues an index twice; for a size of 3 the queue
            // ends as 0, 1, 2 and NumberActive reads 0.
            nextFreeInactive.Clear();
            for(int i = 0; i<maximumNumberOfItems; i++)
            {                
                listActiveAndInactive[i] = InactiveIndex;
                nextFreeInactive.Enqueue(i);

                listActive[i] = 0; // It doesn't know what is inactive and what is active.
            }
        }

        public int GetNextInactive()
        {
            return 0;
        }

        public void ReturnToActiveList(int index)
        {
            
        }
    }
}
