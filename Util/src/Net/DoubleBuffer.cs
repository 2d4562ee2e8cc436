/*
 * Collects items from writers into a front list and hands the batch gathered so far to a reader by
 * swapping the front and back lists. Every operation locks the buffer instance.
 */
using System.Collections.Generic;
using Util;

namespace Net
{
    public class DoubleBuffer<T>
    {
        private CVector<T> front = new CVector<T>();
        private CVector<T> back = new CVector<T>();

        public void Add(T obj)
        {
            lock (this)
            {
                front.Add(obj);
            }
        }

        //交换前后缓冲，返回之前写入的数据
        public IList<T> GetAndSwap()
        {
            lock (this)
            {
                // The returned list stays valid only until the next swap, when it becomes the
                // front list again and is cleared. Callers must finish reading it before they swap
                // again.
                CVector<T> current = front;
                front = back;
                front.Clear();
                back = current;
                return back;
            }
        }

        public void Clear()
        {
            lock (this)
            {
                front.Clear();
                back.Clear();
            }
        }
    }
}
