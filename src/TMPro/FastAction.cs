/*
 * Invokes a set of parameterless callbacks in the order they were added, each at most once; a
 * dictionary maps each callback to its list node so duplicates are skipped.
 */
namespace TMPro
{
    using System;
    using System.Collections.Generic;

    public class FastAction
    {
        private LinkedList<Action> delegates = new LinkedList<Action>();

        private Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        public void Add(Action rhs)
        {
            if (!lookup.ContainsKey(rhs))
            {
                // AddLast returns the new node, which is stored so Remove can unlink it without
                // searching the list.
                lookup[rhs] = delegates.AddLast(rhs);
            }
        }

        public void Remove(Action rhs)
        {
            LinkedListNode<Action> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            LinkedListNode<Action> current = delegates.First;
            while (current != null)
            {
                current.Value();
                current = current.Next;
            }
        }
    }
}
