using System.Collections.Generic;
using System.Linq;

namespace QualeTor
{
    /// <summary>
    /// The non-generic methods take and return nothing from any store; GetNewInstance always yields
    /// default(T), so null for reference types.
    /// </summary>
    public static class MemoryManager
    {
        static MemoryManager()
        { }
       
        public static void AddNewType<T>(T newType)
        {
        }

        public static T GetNewInstance<T>()
        {
            return default(T);
        }

        public static void ReturnInstanceTo<T>(T item)
        {
            
        }
    }

    public static class MemoryManager<T> where T : new()
    {
        static MemoryManager()
        { }

        /// <summary>
        /// For value types default(T) is non-null, so the zero value is returned and new T() only
        /// runs for reference types.
        /// </summary>
        public static T New()
        {
            if (default(T) != null)
            {
                return default(T);
            }
            else
            {
                return new T();
            }
        }

        /// <summary>
        /// Returned items are not kept, so each New() for a reference type allocates afresh.
        /// </summary>
        public static void Return(T itemToBeCached)
        {
        }
        public static void RegisterInitialisingFunction()
        {
   
        }

    }


    class MemoryManagement1 
    {
    }

    /// <summary>
    /// Keeps spare items in one list and the emptied nodes of handed-out items in the other, so
    /// taking and returning reuse nodes instead of allocating them.
    /// </summary>
    class ItemDispenser<T>
    {
        // List of every item which is kept in reserve ready to be provided.
        // Each item is a generic data type of any type.
        LinkedList<T> available;
        // A temporary list of items of the same type T which are obtained from
        // the above collection when an item is available;  in which case the
        // LinkedListNode from the above collection becomes available for use.
        LinkedList<T> blankLinkedListNodes;
        public delegate T CreateInstanceOfItem();
        CreateInstanceOfItem createInstanceOfT;


        public ItemDispenser(CreateInstanceOfItem createItem)
        {
            this.createInstanceOfT = createItem;
            available = new LinkedList<T>();
            blankLinkedListNodes = new LinkedList<T>();
        }

        public ItemDispenser(CreateInstanceOfItem createItem, int numItems)
            : this(createItem)
        {
            this.AddItems(numItems);
        }

        public void AddItems(int numItems)
        {
            if (numItems <= 0)
                return;

            for (int i = 0; i < numItems; i++)
            {
                available.AddLast(createInstanceOfT());
            }
        }

        /// <summary>
        /// Returns default(T) when the reserve is empty; unlike ItemDispenser2 it never creates
        /// more on demand.
        /// </summary>
        public T GetItem()
        {
            if (available.Count > 0)
            {
                // Take item from available collection.
                LinkedListNode<T> node = available.Last;
                available.RemoveLast();
                T item = node.Value;
                // Clearing the value stops the blank node from keeping the handed-out item alive.
                node.Value = default(T);
                // Add the blank LinkedListNode to the blanknodes collection
                blankLinkedListNodes.AddLast(node);
                // Return the item grabbed from available.
                return item;
            }
            else
            {
                // If available collection is empty, then return the default type.
                return default(T);
            }
        }

        /// <summary>
        /// With no blank node left the item is silently dropped, so returning more items than were
        /// taken loses the extras.
        /// </summary>
        public void ReturnItem(T item)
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
