/*
 * Wraps a List<T> so that Get, Contains, Add, Remove and Clear each run inside a lock on the same
 * private object, which keeps those calls from interleaving across threads. A caller that reads
 * Count and then calls Get holds no lock between the two calls, so the list can change in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 描述线程安全的集合类型
    /// </summary>
    public class ThreadSafeList<T>
    {
        private List<T> list;
        /// <summary>
        /// Private, so code outside the class cannot take this lock.
        /// </summary>
        private object lockObj;
        public ThreadSafeList()
        {
            list = new List<T>();
            lockObj = new object();
        }
        /// <summary>
        /// 从列表中获取对象。
        /// </summary>
        public T Get(int index)
        {
            lock (lockObj)
            {
                // An index outside 0..Count-1 throws from List<T>, and the lock is released as the
                // exception leaves the block.
                return this.list[index];
            }
        }
        /// <summary>
        /// 检查指定的项是否在队列中
        /// </summary>
        public bool Contains(T item)
        {
            lock (lockObj)
            {
                return this.list.Contains(item);
            }
        }

        /// <summary>
        /// 向列表中加入对象。
        /// </summary>
        public void Add(T item)
        {
            lock (lockObj)
            {
                this.list.Add(item);
            }
        }
        /// <summary>
        /// 从列表中删除指定的对象
        /// </summary>
        public void Remove(T item)
        {
            lock (lockObj)
            {
                // Only the first equal item is removed; an absent item leaves the list unchanged.
                this.list.Remove(item);
            }
        }
        public void Clear()
        {
            lock (lockObj)
            {
                this.list.Clear();
            }
        }

        /// <summary>
        /// 获取列表中对象个数
        /// </summary>
        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }

    }
}
