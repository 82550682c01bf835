/*
 * Stores a tick count per key and drops entries older than Expires seconds, sweeping at most once
 * a minute from inside Add.
 */
using System;
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// 消息通知>>MessageId 缓存
	/// </summary>
	public class MessageIdCache : ThreadSafeMap<long>
	{
		/// <summary>
		/// 过期时间(秒)
		/// </summary>
		public long Expires
		{
			get { return expires; }
			set { expires = value; }
		}
		//过期时间
		private long expires=3600;

		//最后清理时间
		private DateTime lastClearTime = DateTime.MinValue;

		/// <summary>
		/// 消息通知>>MessageId 缓存
		/// </summary>
		public MessageIdCache() : base() {}
		/// <summary>
		/// 消息通知>>MessageId 缓存
		/// </summary>
		/// <param name="seconds">过期时间(秒)</param>
		public MessageIdCache(long seconds)
		{
			this.Expires = seconds;
		}

		public new void Add(string key, long item)
		{
			lock (this.lockObj)
			{
				// lastClearTime starts at DateTime.MinValue, so the first Add always sweeps.
				if ((DateTime.Now - lastClearTime).TotalSeconds > 60)
				{
					//清理过期数据
					ClearExpires();
				}
				map[key] = item;
			}
		}

		/// <summary>
		/// Unlike the hidden base Get, a missing key yields 0; a call through a
		/// ThreadSafeMap&lt;long&gt; reference still reaches the throwing version.
		/// </summary>
		public new  long Get(string key)
		{
			lock (this.lockObj)
			{
				if (map.ContainsKey(key))
				{
					return map[key];
				}
				return 0;
			}
		}

		/// <summary>
		/// 清除过期数据
		/// </summary>
		void ClearExpires()
		{
			// Keys are copied first because removing from a Dictionary while enumerating it
			// throws; the caller must already hold lockObj.
			List<string> keyList = new List<string>(this.map.Keys);
			foreach (var key in keyList)
			{
				if (this.map[key] < DateTime.Now.AddSeconds(-this.Expires).Ticks)
				{
					map.Remove(key);
				}
			}
			lastClearTime = DateTime.Now;
		}
	}
}
