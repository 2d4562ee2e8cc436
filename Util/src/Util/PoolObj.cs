/*
 * Object pooling: PoolObj<T> keeps one static pool per type, a queue of returned objects that
 * Alloc reuses before constructing new ones. Objects deriving from AutoRelease get a return
 * handler on each Alloc, so Dispose sends them back. Free routes those objects through Dispose and
 * all others straight to ReturnObject, which calls UnInitialize, enqueues the object and trims the
 * queue.
 */
using System;
using System.Collections.Generic;

namespace Util{
	public abstract class AutoRelease :IPoolable, IDisposable{
		Action<IPoolable> m_handler;
		public abstract void UnInitialize(); 
		internal void __SetPoolHandler(Action<IPoolable> handler){
			m_handler = handler;
		}
		public void Dispose(){
			if (m_handler != null){
				// The handler is cleared after one call, so a second Dispose, or a Free after
				// Dispose, does nothing.
				m_handler(this);
				m_handler = null;
			}
		}
		~AutoRelease(){
		}
	}
	public sealed class DefaultObjAlloc<T> :  IAlloc<T> where T : new(){
		public static readonly DefaultObjAlloc<T> alloc = new DefaultObjAlloc<T>();
		public T _Alloc(){ return new T(); }
		public void _Free(T buffer){} 
	}
	public sealed class PoolObj<T> :  IAlloc<T> where T: class, IPoolable, new() {
		private static readonly IAlloc<T> m_alloc = new PoolObj<T>();
		public const int MinPoolSize = 16;
		public int Count{ get { return m_cache.Count; } }
		int totalCount;
		private Queue<T> m_cache = new Queue<T>(MinPoolSize);
		
		public PoolObj(){
			totalCount = 0;
		}
		
		public static T Alloc(){ return m_alloc._Alloc(); } 
		public static void Free(T t){ m_alloc._Free(t);} 
		T IAlloc<T>._Alloc(){
			// Alloc and ReturnObject lock the same pool instance, so queue access is serialized.
			lock (this){
				var t = m_cache.Count > 0 ? m_cache.Dequeue() : new T();
				var r = t as AutoRelease;
				if (r != null){
					r.__SetPoolHandler(ReturnObject);
				}
				return t;
			}
		}
		void IAlloc<T>._Free(T obj){
			var auto = obj as AutoRelease;
			if (auto != null){
				auto.Dispose();
			} else {
				ReturnObject(obj);
			}
		}
		private void ReturnObject(IPoolable obj){
			lock (this){
				try{
					var t = obj as T;
					// If obj is not a T, the null reference throws here and, like a failing
					// UnInitialize, is only logged.
					t.UnInitialize();
					m_cache.Enqueue(t);
					ShrinkPool();
				} catch (Exception e){
					Logger.Instance.Error(e.Message, e);
				}
			}
		}
		private void ShrinkPool(){
			int minsize = 0;
			// Keeps at least MinPoolSize entries; e.g. with the floor of 16, a queue of 17 drops
			// its oldest entry.
			if (m_cache.Count > ((totalCount * 3) >> 2)) minsize = totalCount >> 2;
			if (minsize < MinPoolSize) minsize = MinPoolSize;
			int c = m_cache.Count - minsize;
			for (int i = 0; i < c; i++){
				m_cache.Dequeue();
			}
		}
	}
}
