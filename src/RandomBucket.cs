/*
 * Draws items at random without replacement. Choose moves each picked entry from the choose list
 * to the discard list, and once the choose list is empty the two lists swap, so every entry comes
 * up once per round. Adding a value several times weights it. BoolBucket starts with one true and
 * one false, giving rounds of both values in random order.
 */
using PixelEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PixelEngine
{
	public class RandomBucket<T>
	{
		private PixRandom random;

		private List<T> chooseList = new List<T>();
		private List<T> discardList = new List<T>();

		public RandomBucket()
			: this(new PixRandom())
		{
		}

		public IEnumerable<T> AllItems()
		{
			foreach (T item in chooseList)
				yield return item;
			foreach (T item in discardList)
				yield return item;
		}

		public RandomBucket(PixRandom random)
		{
			this.random = random;
		}

		public void SetSeed(uint seed)
		{
			random.SetSeed(seed);
		}

		public RandomBucket<T> Add(T value)
		{
			return Add(value, 1);
		}

		public RandomBucket<T> Add(T value, int number)
		{
			for (int i = 0; i < number; i++)
			{
				chooseList.Add(value);
			}

			return this;
		}

		public T Choose()
		{
			if (chooseList.Count == 0)
			{
				// Example: after Add("a", 2).Add("b"), three calls return a, a and b in some
				// order. The fourth finds the choose list empty and swaps in the three discarded
				// entries.
				List<T> buffer = chooseList;
				chooseList = discardList;
				discardList = buffer;
			}

			int index = random.Next(chooseList.Count);

			T result = chooseList[index];
			chooseList.RemoveAt(index);

			discardList.Add(result);

			return result;
		}

		public void Clear()
		{
			chooseList.Clear();
			discardList.Clear();
		}

		public void Reset()
		{
			foreach (T value in discardList)
			{
				chooseList.Add(value);
			}

			discardList.Clear();
		}

		public int ChooseCount()
		{
			return chooseList.Count;
		}

		public int TotalCount()
		{
			return chooseList.Count + discardList.Count;
		}
	}

	public class BoolBucket : RandomBucket<bool>
	{
		public BoolBucket(PixRandom random)
			: base(random)
		{
			Add(true);
			Add(false);
		}
	}
}
