/*
 * Wraps a generic Queue so that enqueue, dequeue, clear and count reads each run under the same
 * private lock, letting several threads share one FIFO queue. Each call takes the lock separately,
 * so a Count check and a later Dequeue can see different contents.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 线程安全队列实现
    /// </summary>
    /// <remarks>
    ///     <para>类似于Queue，但这个类是线程安全的。</para>
    /// </remarks>
    public class ThreadSafeQueue<T>
    {
        private Queue<T> queue;
        /// <summary>
        /// Every member locks on this one object, so no two of them touch the queue at the same
        /// time.
        /// </summary>
        private object lockObj;

        public ThreadSafeQueue()
        {
            queue = new Queue<T>();
            lockObj = new object();
        }

        /// <summary>
        /// 移除并返回队列开始处的对象。
        /// </summary>
        public  T Dequeue()
        {
            T retValue=default(T);
            lock (this.lockObj)
            {
                // On an empty queue this throws InvalidOperationException, and the lock is
                // released as the exception leaves the block.
                retValue = queue.Dequeue();
            }
            return retValue;
        }

        /// <summary>
        /// 将对象添加到队列的结尾处。
        /// </summary>
        /// <param name="item">要添加的对象</param>
        public  void Enqueue(T item)
        { 
            lock (this.lockObj)
            {
                queue.Enqueue(item);
            }
        }

        /// <summary>
        /// 从队列中移除所有对象。
        /// </summary>
        public  void Clear()
        {
            lock (this.lockObj)
            {
                queue.Clear();
            }
        }    

        /// <summary>
        /// 获取队列中包含的元素数。
        /// </summary>
        public  int Count
        {
            get
            {
                int cout=0;
                lock (this.lockObj)
                {
                    // The count is read under the lock, but it may already be stale once returned.
                    cout = queue.Count;
                }
                return cout;
            }
        }
    }
}
