/*
 * Wraps one page index in an EventArgs subclass so the number can travel with a standard .NET
 * event.
 */
using System;

namespace RalvoTia.Controls
{
    //////////////////////////////////////////////////////////////////
    // CLASS: EventPagingArg
    //由于翻页时将当前页数传递给调用页面,需要一个用于包含页数变量的类
    //////////////////////////////////////////////////////////////////
    public class EventPagingArg : EventArgs
    {
        private int _intPageIndex;

        /// <summary>
        /// Stores the given index unchanged, accepting zero or negative values as is.
        /// </summary>
        public EventPagingArg(int PageIndex)
        {
            _intPageIndex = PageIndex;
        }
    }
}
