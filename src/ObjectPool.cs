/*
 * Reuses objects through a queue. The sized constructor and Reset fill the queue with fresh
 * instances up to size. ObtainObject dequeues one, or creates one when the queue is empty, and
 * calls Initialize on every object it hands out. PixObjectPool adds PixObject-typed wrappers
 * around the same calls.
 */
using System.Collections.Generic;

namespace PixelEngine {
	public class ObjectPool<T> where T : class, IInitializable, new() {

		private int size;
		private Queue<T> pool = new Queue<T>();

		public ObjectPool() {
		}

		public ObjectPool(int size) {
			this.size = size;
			for (int i = 0; i < size; i++) {
				pool.Enqueue(new T());
			}
		}

		public T ObtainObject() {
			T obj = default(T);
			if (pool.Count > 0) {
				obj = pool.Dequeue();
			} else {
				obj = new T();
			}

			// Initialize runs on every obtained object, whether new or reused.
			obj.Initialize();

			return obj;
		}

		public void ReleaseObject(T obj) {
			pool.Enqueue(obj);
		}

		/// <summary>
		/// Drops every queued object and refills the queue to the constructed size; a pool made
		/// with the parameterless constructor ends up empty.
		/// </summary>
		public void Reset() {
			pool.Clear();
			for (int i = 0; i < size; i++) {
				pool.Enqueue(new T());
			}
		}
	}

	public class PixObjectPool<T> : ObjectPool<T>, IPixObjectPool where T : PixObject, new() {
		public PixObjectPool(int size) : base(size) { }

		public PixObject ObtainPixObject() {
			return (PixObject)ObtainObject();
		}

		public void ReleasePixObject(PixObject obj) {
			ReleaseObject(obj as T);
		}
	}
}
