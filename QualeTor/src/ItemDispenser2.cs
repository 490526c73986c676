using System.Collections.Generic;
using System.Linq;

namespace QualeTor
{
    /// <summary>
    /// One static pool per T shared by the whole program; InitiliseItemDispenser must be called
    /// before anything else or the lists are null.
    /// </summary>
    public static class ItemDispenser2<T>
    {
        // List of every item which is kept in reserve ready to be provided.
        // Each item is a generic data type of any type.
        static LinkedList<T> available;
        // A temporary list of items of the same type T which are obtained from
        // the above collection when an item is available;  in which case the
        // LinkedListNode from the above collection becomes available for use.
        static LinkedList<T> blankLinkedListNodes;
        public delegate T CreateInstanceOfItem();
        static CreateInstanceOfItem createInstanceOfT;
        static int maximumUsedSoFar;

        static ItemDispenser2()
        {
            createInstanceOfT = null;
            available = null;
            blankLinkedListNodes = null;
            maximumUsedSoFar = 0;
        }



        public static void InitiliseItemDispenser(CreateInstanceOfItem createItem)
        {
            InitiliseItemDispenser(createItem, 0);
        }


        /// <summary>
        /// A later call only adds reserves and keeps the first creation delegate, ignoring the new
        /// one.
        /// </summary>
        public static void InitiliseItemDispenser(CreateInstanceOfItem createItem, int numItemsToStartWith)
        {
            // Expand available reserves if we've already been initialised.
            if (blankLinkedListNodes != null)
            {
                ExpandDispenserReserves(numItemsToStartWith);
                return;
            }

            // Else
            createInstanceOfT = createItem;
            available = new LinkedList<T>();
            blankLinkedListNodes = new LinkedList<T>();
            ExpandDispenserReserves(numItemsToStartWith);
        }

        public static void ExpandDispenserReserves(int numItems)
        {
            if (numItems <= 0)
                return;

            for (int i = 0; i < numItems; i++)
            {
                available.AddLast(createInstanceOfT());
            }
        }

        /// <summary>
        /// Tops up to the minimum, e.g. wanting 10 with 4 left creates 6; zero or negative
        /// shortfalls do nothing.
        /// </summary>
        public static void ExpandDispenserReservesIfNecessary(int minimumNumberFree)
        {
            minimumNumberFree -= ReservesLeft;
            ExpandDispenserReserves(minimumNumberFree);
        }

        public static int ReservesLeft
        {
            get
            {
                if (available != null)
                    return available.Count;
                else
                    return 0;
            }
        }


        public static int MaximumUsedSoFar { get { return maximumUsedSoFar; } }

 
        public static T DispenseItem()
        {
            // An empty pool grows by 100 items at once rather than failing.
            if (available.Count == 0)
            {
                // Add more instances, then continue.
                ExpandDispenserReserves(100);
            }

            // Take item from available collection.
            LinkedListNode<T> node = available.Last;
            available.RemoveLast();
            T item = node.Value;
            node.Value = default(T);
            // Add the blank LinkedListNode to the blanknodes collection
            blankLinkedListNodes.AddLast(node);

            // Blank nodes count the items currently handed out, so this records the peak in use.
            if (blankLinkedListNodes.Count > maximumUsedSoFar)
                maximumUsedSoFar = blankLinkedListNodes.Count;


            // Return the item grabbed from available.
            return item;

        }

        /// <summary>
        /// Extra returns beyond the number handed out are silently dropped.
        /// </summary>
        public static void ReturnItem(T item)
        {
            // Can only return an item if there's enough blank LinkedListNodes.
            if (blankLinkedListNodes.Count > 0)
            {
                // Take the blank LinkedListNode from the correct collection.
                LinkedListNode<T> node = blankLinkedListNodes.Last;
                blankLinkedListNodes.RemoveLast();
                // Replace the blank node's value with the item which
                // has been passed to us.
                node.Value = item;
                // Add the (now used) LinkedListNode back into the original collection.
                available.AddLast(node);
            }
        }
    }
}
