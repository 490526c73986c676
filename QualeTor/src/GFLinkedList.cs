using System.Collections.Generic;

namespace QualeTor
{
    /// <summary>
    /// A garbage-free linked list: the nodes for the given capacity are made up front, and nodes
    /// that are removed are kept and reused, so adding and removing allocates nothing while the
    /// list stays within its capacity.
    /// </summary>
    public class GFLinkedList<T>
    {
        public LinkedList<T> linkedList;
        private Stack<LinkedListNode<T>> freeNodes;

        public GFLinkedList(int capacity)
        {
            linkedList = new LinkedList<T>();
            freeNodes = new Stack<LinkedListNode<T>>(capacity);
            for (int i = 0; i < capacity; i++)
            {
                freeNodes.Push(new LinkedListNode<T>(default(T)));
            }
        }

        public LinkedListNode<T> First
        {
            get { return linkedList.First; }
        }

        public int Count
        {
            get { return linkedList.Count; }
        }

        public void AddFirst(T value)
        {
            linkedList.AddFirst(GetFreeNode(value));
        }

        public void AddLast(T value)
        {
            linkedList.AddLast(GetFreeNode(value));
        }

        public void Remove(LinkedListNode<T> node)
        {
            linkedList.Remove(node);
            node.Value = default(T);
            freeNodes.Push(node);
        }

        private LinkedListNode<T> GetFreeNode(T value)
        {
            // Past the capacity a new node is made; it joins the free nodes once removed.
            LinkedListNode<T> node = freeNodes.Count > 0 ? freeNodes.Pop() : new LinkedListNode<T>(value);
            node.Value = value;
            return node;
        }
    }
}
