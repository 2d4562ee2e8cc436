/*
 * Pools arrays by power-of-two length: _ArrayAllocImpl keeps one DataBuffered free-stack for each
 * size from 1 to 4096, rounds each request up to the next power of two and hands out a pooled
 * array or a new one. Free sends an array back to the stack for its length, and that stack keeps
 * it only if the length matches exactly and there is room. PoolByteArrayAlloc exposes one shared
 * byte pool through static Alloc and Free, while DefaultArrayAlloc creates a new array on every
 * call and ignores frees.
 */
using System.Collections.Generic;

namespace Util{
#region implement
	internal class _ArrayAllocImpl<T>{
		private const int MinSize = 1;
		private const int MaxSize = 4096;
		private List<DataBuffered> memories = new List<DataBuffered>(16);
		public _ArrayAllocImpl(){
			// The position of each stack in this list must equal log2 of its array size, because
			// PowerOf2 picks the stack by index; each stack starts with 32 arrays ready.
			Add(new DataBuffered(1   , 32, 1024));
			Add(new DataBuffered(2   , 32, 1024));
			Add(new DataBuffered(4   , 32, 1024));
			Add(new DataBuffered(8   , 32, 1024));
			Add(new DataBuffered(16  , 32, 1024));
			Add(new DataBuffered(32  , 32, 1024));
			Add(new DataBuffered(64  , 32, 1024));
			Add(new DataBuffered(128 , 32, 1024));
			Add(new DataBuffered(256 , 32, 1024));
			Add(new DataBuffered(512 , 32, 1024));
			Add(new DataBuffered(1024, 32, MaxSize));
			Add(new DataBuffered(2048, 32, MaxSize));
			Add(new DataBuffered(MaxSize, 32, 1024));
		}
		void Add(DataBuffered db){
			memories.Add(db);
		}
		public T[] Alloc(int size){
			if (size < MinSize){
				size = MinSize;
			}
			if (size > MaxSize){
				// Oversized requests get an exact-length array that Free later ignores, e.g.
				// Alloc(5000) returns 5000 elements that are never pooled.
				return new T[size]; 
			}

			// Rounds up, so size 3 gives index 2 and an array of length 4; callers may get more
			// elements than they asked for.
			int i = PowerOf2(size);
			return memories[i].AllocBuffer(); 
		}

		public void Free(T[] buffer){
			if (buffer.Length > MaxSize || buffer.Length < MinSize)
				return;
			int i = PowerOf2(buffer.Length);
			memories[i].FreeBuffer(buffer);
		}
		private static int PowerOf2(int size){
			int i = 0;
			while ((1 << i) < size){
				++i;
			}
			return i;
		}
		private sealed class DataBuffered{
			private int m_size;
			private int m_cur;
			private int m_max;
			private T[][] m_datas;
			public DataBuffered(){}
			public DataBuffered(int size, int cur, int max){
				m_size = size;
				m_cur = cur;
				m_max = max;
				m_datas = new T[max][];
				for (int i = 0; i < m_cur; i++)
					m_datas[i] = new T[size];
			}
			public T[] AllocBuffer(){
				lock (m_datas){
					if (m_cur > 0)
						return m_datas[--m_cur];
					return new T[m_size];
				}
			}
			public void FreeBuffer(T[] buffer){
				if (buffer == null)             return;
				// Only exact-length arrays are kept, so a length-3 array maps to the length-4
				// stack and is dropped; an array returned while the stack already holds m_max is
				// dropped as well.
				if (buffer.Length == m_size){
					lock (m_datas) { 
						if (m_cur < m_max)
							m_datas[m_cur++] = buffer;
					}
				}
			}
		}
	}
#endregion
	internal class DefaultArrayAlloc<T> : IArrayAlloc<T>{
		public static readonly DefaultArrayAlloc<T> alloc = new DefaultArrayAlloc<T>();
	
		public T[] _Alloc(int size){
			return new T[size];
		}
		public void _Free(T[] buffer){
		}
	}
	public sealed class PoolByteArrayAlloc : IArrayAlloc<byte>{
		public static readonly IArrayAlloc<byte> alloc = new PoolByteArrayAlloc();
		private static readonly _ArrayAllocImpl<byte> impl;
		static PoolByteArrayAlloc(){
			Empty = new byte[0];
			impl = new _ArrayAllocImpl<byte>();
		}
		public static byte[] Alloc(int size){ return alloc._Alloc(size); }
		public static void Free(byte[] buffer){ alloc._Free(buffer); }
		byte[] IArrayAlloc<byte>._Alloc(int size){
			// Non-positive sizes share the Empty array, which Free skips because its length is
			// below MinSize.
			if(size > 0)
				return impl.Alloc(size);
			else
				return Empty;
		}
		void IArrayAlloc<byte>._Free(byte[] buffer){
			impl.Free(buffer); 
		}
		public static readonly byte[] Empty;
	}
}
