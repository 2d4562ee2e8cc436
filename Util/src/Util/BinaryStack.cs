/*
 * Keeps a binary min-heap in a growable array ordered by the comparer, so Pop and Peek return the
 * smallest item; a Comparison delegate is wrapped by the inner Comp class. Add and the indexer
 * setter restore order by sifting up or down, and Find returns a raw array position that can be
 * passed to the indexer or to Remove.
 */
using System;
using System.Collections.Generic;
namespace Util{
	public class BinaryStack<T>{
		private class Comp : IComparer<T>{
			System.Comparison<T> comparison;
			public Comp(System.Comparison<T> comparison){
				this.comparison = comparison;
			}
			public int Compare(T x, T y){
				return comparison(x, y);
			}
		}
		private int m_count;
		private T[] m_nodes;
		private IComparer<T> m_comp;
		public BinaryStack(IComparer<T> comp, int capcity = 0){
			if (capcity < 8)   capcity = 8;
			m_nodes = new T[capcity];
			m_comp = comp ?? Comparer<T>.Default;
			m_count = 0;
		}
		public BinaryStack(System.Comparison<T> comp) : this(new Comp(comp), 64){}
		public int count { get { return m_count;} }
		public void Add(T no){
			int index = m_count++;
			// Grows by doubling once the count reaches the array length, so one slot stays free
			// after each add.
			if (m_count >= m_nodes.Length){
				var arrays = m_nodes;
				m_nodes = new T[m_nodes.Length << 1];
				Array.Copy(arrays, 0, m_nodes, 0, arrays.Length);
			}
			m_nodes[index] = no;
			FilterUp(index);
		}
		public T Pop(){
			if (m_count > 0){
				T result = m_nodes[0];
				// Moves the last item to the root and sifts it down; on an empty heap Pop returns
				// default instead of throwing.
				m_nodes[0] = m_nodes[--m_count];
				FilterDown(0);
				return result;
			}
			return default(T);
		}
		public void Clear(){
			m_count = 0;
		}
		public T Peek(){
			return m_count > 0 ? m_nodes[0] : default(T);
		}

		public T this[int index]{
			get { return m_nodes[index];}
			set {
				// A new value larger than the old one sifts down and a smaller one sifts up, which
				// keeps heap order after an in-place change.
				switch (Math.Sign(m_comp.Compare(m_nodes[index], value)))
				{
				case 0: m_nodes[index]  = value; break;
				case -1:m_nodes[index]  = value; FilterDown(index); break;
				case 1: m_nodes[index]  = value; FilterUp(index); break;
				}
			}
		}
		public T Remove(int index){
			if (index >= this.count){
				throw new IndexOutOfRangeException();
			}
			T no = m_nodes[index];
			m_nodes[index] = m_nodes[--m_count];
			FilterDown(index);
			// The last item moved into the hole may belong above or below it, so both directions
			// are tried; removing the final slot skips both.
			if (index < m_count)
				FilterUp(index);
			return no;
		}
		public int Find(Predicate<T> match){
			for (int i = 0; i < m_count; i++){
				if (match(m_nodes[i])){
					return i;
				}
			}
			return -1;
		}
		private void FilterUp(int index){
			// The parent of index i is (i-1)/2, e.g. index 4 gives parent 1.
			int pi = ((index + 1) >> 1) - 1;
			if (pi >= 0){
				if (m_comp.Compare(m_nodes[index], m_nodes[pi]) < 0){
					var val = m_nodes[index];
					m_nodes[index] = m_nodes[pi];
					m_nodes[pi] = val;
					FilterUp(pi);
				}
			}
		}
		private void FilterDown(int index){
			int bi = 0;        // swap with which index
			int li = ((index << 1) + 1);	// left  child index
			int ri = ((index << 1) + 2);	// right child index
			if (li < m_count) bi = li;
			if (ri < m_count){
				if (m_comp.Compare(m_nodes[ri], m_nodes[li]) < 0){
					bi = ri;
				}
			}
			// bi stays 0 when there are no children, since child indices are always at least 1.
			if (bi > 0){
				if (m_comp.Compare(m_nodes[bi], m_nodes[index]) < 0){
					var val = m_nodes[index];
					m_nodes[index] = m_nodes[bi];
					m_nodes[bi] = val;
					FilterDown(bi);
				}
			}
		}
	}
} 
