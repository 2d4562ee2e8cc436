/*
 * A list backed by an array from an IArrayAlloc: items are stored as DeclareType and cast back to
 * ImplType through object. CVector is the plain case, using the non-pooling allocator. The buffer
 * grows by doubling through AllocateMore, may be longer than Count, and is handed back to the
 * allocator on growth, Trim and Dispose. Removals shift later items left and clear the freed slot,
 * and the non-generic IList members forward to the typed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Util{
	public class _List<ImplType, DeclareType> : IList<ImplType>, IList, IDisposable where ImplType : DeclareType{
		public delegate int CompareFunc(ImplType left, ImplType right);
		public static readonly ImplType[] Empty = new ImplType[0];
		protected const int CAPCITY_MIN = 16;
		private IArrayAlloc<DeclareType> m_alloc;
		private DeclareType[] m_buffer;
		private int m_count;
		public  int Count { get { return m_count; } }
		public _List(IArrayAlloc<DeclareType> alloc) : this(alloc, CAPCITY_MIN){ }
		public _List(IArrayAlloc<DeclareType> alloc, int capcity){
			m_alloc = alloc;
			// The allocator decides the buffer length: a pooling one may return more than capcity,
			// and 0 with the default one gives an empty array that the first Add replaces with 16
			// slots.
			m_buffer = m_alloc._Alloc(capcity);
			m_count = 0;
		}
		[System.Diagnostics.DebuggerHidden]
		public ImplType this[int i] {
			// Indices are checked only against the buffer length, not Count, so slots past Count
			// can be read and written.
			get { return (ImplType)(object)(m_buffer[i]); }
			set { m_buffer[i] = (DeclareType)((object)value); }
		}
		int IList.Add(object item) { Add((ImplType)item);  return Count - 1;}
		object IList.this[int index] {
			get { return this[index]; }
			set { this[index] = (ImplType)value; }
		}
		bool IList.Contains(object v) { return Contains((ImplType)v);}
		int IList.IndexOf(object v) { return IndexOf((ImplType)v);}
		void IList.Insert(int index, object v) {Insert(index, (ImplType)v);}
		void IList.Remove(object v){Remove((ImplType)v);}
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly  { get { return false; } }
		void ICollection.CopyTo(Array array, int index){
			Array.Copy(m_buffer, 0, array, index, m_count);
		}
		bool ICollection.IsSynchronized { get { return false; } }
		
		[NonSerialized]private object _syncRoot;
		object ICollection.SyncRoot{
			get{
				if (_syncRoot == null){
					// CompareExchange makes concurrent first reads agree on a single lock object.
					System.Threading.Interlocked.CompareExchange(ref _syncRoot, new object(), null);
				}
				return _syncRoot;
			}
		}
		private void AllocateMore(){
			int capcity = CAPCITY_MIN;
			if (m_buffer != null){
				// The new capacity is twice the buffer length with a floor of 16, e.g. 16 becomes
				// 32.
				int cap = m_buffer.Length << 1;
				if (cap > capcity)
					capcity = cap;
			}
			DeclareType[] newBuffer = m_alloc._Alloc(capcity);
			if (m_buffer != null){
				if (m_count > 0)
					m_buffer.CopyTo(newBuffer, 0);
				m_alloc._Free(m_buffer);
			}
			m_buffer = newBuffer;
		}
		public void Trim(){
			if (m_count > 0){
				int bufferSize = m_buffer.Length;
				while ((bufferSize >> 1) >= m_count) bufferSize >>= 1;
				if (bufferSize < m_buffer.Length){
					var tmp = m_alloc._Alloc(bufferSize);
					for(int i = 0; i < m_count; i++)
						tmp[i] = m_buffer[i];
					m_alloc._Free(m_buffer);
					m_buffer = tmp;
				}
			} else m_buffer = null;
		}
		/// <summary>
		/// Only resets the count; old items stay in the buffer until later adds overwrite them.
		/// </summary>
		public void Clear() { m_count = 0; }
		public void Dispose(){
			if (m_buffer != null){
				m_alloc._Free(m_buffer);
				m_buffer = null;
				m_count = 0;
			}
		}
		public void Add(ImplType item) {
			if (m_buffer == null || m_count == m_buffer.Length)   AllocateMore();
			m_buffer[m_count ++] = item;
		}
		public void Insert(int index, ImplType item) {
			if(m_buffer == null || m_count == m_buffer.Length)   AllocateMore();
			// An out-of-range index, whether negative or at or past Count, appends instead of
			// inserting.
			if(index >-1 && index < m_count){
				for(int i = m_count; i > index; i--) m_buffer[i] = m_buffer[i-1];
				m_buffer[index] = item;
				++m_count;
			} else Add(item);
		}
		public bool Contains(ImplType item) {
			if(m_buffer == null) 
				return false;
			// Uses the stored item's own Equals, while Remove uses the default equality comparer
			// for ImplType.
			for(int i = 0; i < m_count; i++) if (m_buffer[i].Equals(item))  return true;
			return false;
		}
		public int  IndexOf(ImplType item) {
			if(m_buffer == null) 
				return -1;
			for(int i = 0; i < m_count; i++)
				if (m_buffer[i].Equals(item))
					return i;
			return -1;
		}
		public bool Remove(ImplType item) {
			if (m_buffer != null){
				EqualityComparer<ImplType> comp = EqualityComparer<ImplType>.Default;
				for(int i = 0; i < m_count; i++) {
					if (comp.Equals((ImplType)m_buffer[i], item)){
						--m_count;
						for(int j = i; j < m_count; j++) m_buffer[j] = m_buffer[j+1];
						m_buffer[m_count] = default(ImplType);
						return true;
					}
				}
			}
			return false;
		}
		public void RemoveAt(int index) {
			if(m_buffer != null && index >= 0 && index < m_count){
				if(index < m_count) {
					--m_count;
					for(int j = index; j < m_count; j ++) m_buffer[j] = m_buffer[j+1];
					m_buffer[m_count] = default(ImplType);
				}
			}
		}
		public ImplType Pop() {
			if (m_buffer != null && m_count != 0){
				var  t = (ImplType)m_buffer[--m_count];
				m_buffer[m_count] = default(ImplType);
				return t;
			}
			return default(ImplType);
		}
		public void AddRange(IList<ImplType> list){
			for (int i = 0; i < list.Count; i ++){
				Add(list[i]);
			}
		}
		public ImplType[] ToArray(){
			if (m_count > 0) {
				var arr = new ImplType[m_count];
				Array.Copy(m_buffer, 0, arr, 0, m_count);
				return arr;
			}
			// An empty list returns the shared static Empty array, so callers must not write into
			// it.
			return Empty;
		}
		public ImplType Find(Predicate<ImplType> pred) {
			for (int i  = 0; i < m_count; i ++){
				if (pred((ImplType)m_buffer[i]))    return (ImplType)m_buffer[i];
			}
			return default(ImplType);
		}
		public _List<ImplType, DeclareType> FindAll(Predicate<ImplType> pred){
            // The results use the same allocator and start at the minimum capacity.
            _List<ImplType, DeclareType> results = new _List<ImplType, DeclareType>(m_alloc);
			for (int i = 0; i < m_count; i ++) {
				if (pred((ImplType)m_buffer[i])) results.Add((ImplType)m_buffer[i]);
			}
			return results;
		}
		public int FindIndex(Predicate<ImplType> pred){
			for (int i = 0; i < m_count; i ++){
				if (pred((ImplType)m_buffer[i]))    return i;
			}
			return -1;
		}
		public bool Exists(Predicate<ImplType> pred){
			for (int i = 0; i < m_count; i ++){
				if (pred((ImplType)m_buffer[i]))    return true;
			}
			return false;
		}
		/// <summary>
		/// Runs back to front, so action may RemoveAt the current index without skipping the
		/// remaining items.
		/// </summary>
		public void ForEach(Action<ImplType> action) { for (int i = m_count - 1; i >=0; i--)  action((ImplType)m_buffer[i]);}
		public void CopyTo(ImplType[] array, int arrayIndex) { for(int i = 0; i < m_count; i++) { array[arrayIndex + i] = (ImplType)m_buffer[i]; } }
		public bool IsReadOnly { get { return false; } }
		IEnumerator IEnumerable.GetEnumerator(){ return GetEnumerator();}
		/// <summary>
		/// Lazy: it reads Count and the buffer at each step, so changes made during enumeration are
		/// seen.
		/// </summary>
		public IEnumerator<ImplType> GetEnumerator() { for(int i = 0; i < m_count; i++) yield return (ImplType)m_buffer[i];}
	}	
	public sealed class CVector<T> : _List<T, T>{
		public CVector() : this(CAPCITY_MIN){}
		public CVector(int capcity) : base(DefaultArrayAlloc<T>.alloc, capcity){}
	}
}
