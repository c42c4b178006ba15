/*
 * Keeps a doubly linked list whose add, remove and clear operations each run under one lock
 * object, reusing node objects from a stack-backed pool. Nodes are taken from the pool on every
 * add and returned on RemoveFirst, RemoveLast and Clear. The enumerator and Contains walk the Next
 * links without taking the lock. OrderedThreadSafeList adds an insert that keeps values in
 * descending CompareTo order.
 */
using System.Collections;
using System.Collections.Generic;

namespace PixelEngine
{
	public struct ThreadSafeListEnumerator<T> : IEnumerator<T>
		where T : class
	{
		private ThreadSafeList<T> list;

		private ThreadSafeListNode<T> current;
		private bool started;

		public ThreadSafeListEnumerator(ThreadSafeList<T> list)
		{
			this.list = list;
			current = null;
			started = false;
		}

		public T Current
		{
			// Reads current.Value with no null check, so it is only valid after MoveNext has
			// returned true.
			get { return current.Value; }
		}

		public void Dispose()
		{
		}

		object System.Collections.IEnumerator.Current
		{
			get { return this.Current; }
		}

		/// <summary>
		/// The first call loads the list's head and later calls step along Next. Once past the end,
		/// calls keep returning false because current stays null until Reset.
		/// </summary>
		public bool MoveNext()
		{
			if (!started)
			{
				this.current = list.First;
				started = true;
			}
			else
			{
				if (current == null)
					return false;
				current = current.Next;
			}
			return (current != null);
		}

		public void Reset()
		{
			current = null;
			started = false;
		}
	}

	public class ThreadSafeListNode<T>
	{
		public ThreadSafeListNode<T> Previous;
		public ThreadSafeListNode<T> Next;
		public T Value;
	}

	public class ThreadSafeListNodePool<T>
	{
		/// <summary>
		/// Released nodes keep their old Value and links until the next GetNode caller overwrites
		/// them.
		/// </summary>
		private Stack<ThreadSafeListNode<T>> pool = new Stack<ThreadSafeListNode<T>>();

		public ThreadSafeListNodePool()
			: this(128)
		{
		}

		public ThreadSafeListNodePool(int size)
		{
			// Prefills the stack, with 128 nodes by default, so the first adds allocate nothing.
			// Beyond that, GetNode allocates fresh nodes.
			for (int i = 0; i < size; i++)
			{
				pool.Push(new ThreadSafeListNode<T>());
			}
		}

		public ThreadSafeListNode<T> GetNode()
		{
			ThreadSafeListNode<T> newNode = null;
			if (pool.Count > 0)
			{
				newNode = pool.Pop();
			}
			else
			{
				newNode = new ThreadSafeListNode<T>();
			}

			return newNode;
		}

		public void ReleaseObject(ThreadSafeListNode<T> node)
		{
			pool.Push(node);
		}
	}

	public class ThreadSafeList<T>
		where T : class
	{
		protected ThreadSafeListNode<T> first = null;
		protected ThreadSafeListNode<T> last = null;

		protected int currentCount = 0;

		protected object lockObject = new object();

		protected ThreadSafeListNodePool<T> nodePool;
		public ThreadSafeListNode<T> First { get { return first; } }
		public ThreadSafeListNode<T> Last { get { return last; } }
		public int CurrentCount { get { return currentCount; } }

		public ThreadSafeList()
		{
			nodePool = new ThreadSafeListNodePool<T>();
		}

		public ThreadSafeList(int capacity)
		{
			nodePool = new ThreadSafeListNodePool<T>(capacity);
		}

		public void AddLast(T value)
		{
			lock (lockObject)
			{
				ThreadSafeListNode<T> newNode = nodePool.GetNode();
				newNode.Value = value;
				newNode.Next = null;

				if (last != null)
				{
					last.Next = newNode;
					newNode.Previous = last;
					last = newNode;
				}
				else
				{
					first = last = newNode;
					newNode.Previous = null;
				}

				currentCount++;
			}
		}

		public void AddFirst(T value)
		{
			lock (lockObject)
			{
				ThreadSafeListNode<T> newNode = nodePool.GetNode();
				newNode.Value = value;
				newNode.Previous = null;

				if (first != null)
				{
					first.Previous = newNode;
					newNode.Next = first;
					first = newNode;
				}
				else
				{
					first = last = newNode;
					newNode.Next = null;
				}

				currentCount++;
			}
        }

        public void Remove(T value)
        {
            lock (lockObject)
            {
                ThreadSafeListNode<T> node = FindByValue(value);

                if (node == null)
                    return;

                // Unlinks by patching the neighbours, with first or last standing in for a missing
                // neighbour. For example, removing B from A,B,C sets A.Next to C and C.Previous to
                // A.
                if (node == first)
                {
                    first = node.Next;
                }
                else
                {
                    node.Previous.Next = node.Next;
                }

                if (node == last)
                {
                    last = node.Previous;
                }
                else
                {
                    node.Next.Previous = node.Previous;
                }

                // The node is not put back in the pool: an enumerator standing on it still walks
                // on through its Next.

                currentCount--;
            }
        }

		public void RemoveFirst()
		{
			lock (lockObject)
			{
				// Checked under the lock, so two removals cannot both take the one node.
				if (currentCount == 0)
					return;

				// The released node keeps its Next link, which is read just below, before the pool
				// can hand the node out again.
				nodePool.ReleaseObject(first);
				if (last == first)
				{
					last = first = null;
				}
				else
				{
					first = first.Next;
					first.Previous = null;
				}
				currentCount--;
			}
		}

		public void RemoveLast()
		{
			lock (lockObject)
			{
				// Checked under the lock, so two removals cannot both take the one node.
				if (currentCount == 0)
					return;

				nodePool.ReleaseObject(last);
				if (last == first)
				{
					last = first = null;
				}
				else
				{
					last = last.Previous;
					last.Next = null;
				}
				currentCount--;
			}
		}

		public bool Contains(T value)
		{
			return (FindByValue(value) != null);
		}

		public void Clear()
		{
			lock (lockObject)
			{
				ThreadSafeListNode<T> node = first;
				while (node != null)
				{
					nodePool.ReleaseObject(node);
					// Next is read after release; ReleaseObject only pushes the node and leaves
					// its links as they were.
					node = node.Next;
				}
				first = last = null;
				currentCount = 0;
			}
		}

		private ThreadSafeListNode<T> FindByValue(T value)
		{
			for (ThreadSafeListNode<T> node = first; node != null; node = node.Next)
			{
				// With the class constraint, == compares references, so only the identical object
				// is found, not an equal copy.
				if (node.Value == value)
					return node;
			}

			return null;
		}

		public ThreadSafeListEnumerator<T> GetEnumerator()
		{
			return new ThreadSafeListEnumerator<T>(this);
		}
	}

	public class OrderedThreadSafeList<T> : ThreadSafeList<T>
		where T : class, System.IComparable
	{
		public void AddSorted(T value)
		{
			lock (lockObject)
			{
				ThreadSafeListNode<T> newNode = nodePool.GetNode();
				newNode.Value = value;
				newNode.Next = null;
				ThreadSafeListNode<T> node = first;
				ThreadSafeListNode<T> prevNode = null;

				// Walks past every node whose value compares greater than the new one, so the list
				// stays in descending order and a new value lands before existing equal values.
				// For example, inserting 5 into 9,5,2 stops at the old 5 and gives 9,5,5,2.
				while (node != null && node.Value.CompareTo(value) > 0)
				{
					prevNode = node;
					node = node.Next;
				}

				newNode.Next = node;
				newNode.Previous = prevNode;

				// A null neighbour means the new node becomes the tail or the head; in an empty
				// list it becomes both.
				if (newNode.Next != null)
					newNode.Next.Previous = newNode;
				else
					last = newNode;

				if (newNode.Previous != null)
					newNode.Previous.Next = newNode;
				else
					first = newNode;

				currentCount++;
			}
		}
	}
}
