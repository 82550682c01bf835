/*
 * Wraps a string-keyed Dictionary so each read, write and removal runs under one shared lock
 * object, which subclasses also use.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows
{
	/// <summary>
	/// 线程安全的Map
	/// </summary>
	public class ThreadSafeMap<T>
	{
		protected Dictionary<string, T> map;
		protected object lockObj;

		public ThreadSafeMap()
		{
			this.map = new Dictionary<string, T>();
			this.lockObj = new object();
		}

		public T Get(string key)
		{
			lock (this.lockObj)
			{
				// A missing key makes the indexer throw KeyNotFoundException rather than return a
				// default.
				return this.map[key];
			}
		}

		public bool ContainsKey(string key)
		{
			lock (this.lockObj)
			{
				return this.map.ContainsKey(key);
			}
		}

		public void Add(string key, T item)
		{
			lock (this.lockObj)
			{
				// Indexer assignment overwrites an existing key instead of throwing as
				// Dictionary.Add would.
				this.map[key] = item;
			}
		}

		public void Remove(string key)
		{
			lock (this.lockObj)
			{
				if (this.map.ContainsKey(key))
				{
					this.map.Remove(key);
				}
			}
		}

		public int Count
		{
			get
			{
				return this.map.Count;
			}
		}

	}
}
