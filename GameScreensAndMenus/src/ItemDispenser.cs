using System.Collections.Generic;

namespace GameScreensAndMenus
{
    /// <summary>
    /// class is a generic recycler of generic items. When you ask an instance of this class for an item, it removes an item from one 
    /// linked list and places it in another. When you return the item, it is stored in a linked list ready for re-use.
    /// </summary>    
    /// <remarks>
    /// For example "ItemDispenser<rocket>" will create a couple of generic lists to store instances of type rocket. When your main
    /// game code requests a rocket, it will exctract a rocket out of the available list and return the handle of the item to the caller.
    /// It has removed the wasted cost of disposing the item, and creating items mid game.
    /// </remarks>
    /// <typeparam name="T">A common class type (classific...)</typeparam>
    internal class ItemDispenser<T>
    {
        /// <summary>
        /// Defines a callback method that returns an instance of the item. This function is implemented as an anonymous
        /// delegate in the calling code, and passed to the constructor.
        /// </summary>
        /// <returns>An instamce of a new item.</returns>
        public delegate T CreateInstanceOfItem();

        /// <summary>
        /// The list of type T objects that are currently available for use
        /// </summary>
        LinkedList<T> available;

        /// <summary>
        /// The list of empty link handles for re-use.
        /// </summary>
        LinkedList<T> blankLinkedListNodes;

        /// <summary>
        /// Holds an instance of the delegate to call to request an instance of the item you want!
        /// </summary>
        CreateInstanceOfItem createInstanceOfT;

        /// <summary>
        /// The construtor for ItemDispenser. Passes in a delegate of a callback function that must be defined in the
        /// calling code and looks like this....
        /// </summary>
        /// <example>
        /// ItemDispenser<RocketParticle> rocketParticleDispenser = 
        ///      new ItemDispenser<RocketParticle> ( delegate ()
        ///                                        {
        ///                                          return new RocketParticle() ;                
        ///                                        } );
        /// </example>
        /// <param name="createItem">The callback function that takes no parameters and returns an initialised instance of
        /// the item T</param>
        public ItemDispenser(CreateInstanceOfItem createItem)
        {
            // The delegate is only called from AddItems, so a pool made without a count holds
            // nothing until AddItems runs.
            this.createInstanceOfT = createItem;
            available = new LinkedList<T>();
            blankLinkedListNodes = new LinkedList<T>();
        }

        public ItemDispenser(CreateInstanceOfItem createItem, int numItems)
            : this(createItem)
        {
            AddItems(numItems);
        }

        public void AddItems(int numItems)
        {
            // Zero or negative counts do nothing, with no error raised.
            if (numItems <= 0)
            {
                return;
            }
            for (int i = 0; i < numItems; i++)
            {
                // call generic funtion to create instance of T and add to list;
                available.AddLast(createInstanceOfT());
            }
        }

        /// <summary>
        /// Takes from the end of the list (last in, first out). When the pool is empty it returns
        /// default(T), so callers must check for null.
        /// </summary>
        public T GetItem()
        {
            if (available.Count > 0)
            {
                LinkedListNode<T> usedNode = available.Last;
                available.RemoveLast();
                T item = usedNode.Value;
                // The node is cleared before it is parked, so the blank list holds no reference to
                // the item while it is out.
                usedNode.Value = default(T);
                // Keeping the node lets ReturnItem reuse it instead of allocating a new one.
                this.blankLinkedListNodes.AddLast(usedNode);
                return item;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// A return is only accepted while a blank node exists, which is once per earlier GetItem.
        /// Any extra return is silently dropped and the pool never grows.
        /// </summary>
        public void ReturnItem(T item)
        {
            if (this.blankLinkedListNodes.Count > 0)
            {
                LinkedListNode<T> blankNode = this.blankLinkedListNodes.Last;
                blankLinkedListNodes.RemoveLast();
                blankNode.Value = item;
                this.available.AddLast(blankNode);
            }
        }
    }
}
