/*
 * An ordered map: a dictionary gives key lookup, while Node objects form a doubly linked list in
 * insertion order with First and Last as its ends. Nodes come from an IAlloc, by default the plain
 * object allocator. Each node remembers its owning map, so Remove(Node) can reject foreign nodes
 * and ignore nodes already removed. Add appends at the tail, Update changes a value in place
 * without reordering, and the Pop and iteration methods walk the list.
 */
using System;
using System.Collections.Generic;

namespace Util{
	public sealed class MapVector<K, V>{
		private Dictionary<K, Node> m_caches;
		private IAlloc<Node> m_alloc;
		public  Node First{ get; private set;}
		public  Node Last{ get; private set;}
		public MapVector() : this(null, null){}
		public MapVector(IAlloc<Node> alloc, IEqualityComparer<K> comparer){
			m_alloc = alloc ?? DefaultObjAlloc<Node>.alloc;
			m_caches = new Dictionary<K,Node>(comparer ?? EqualityComparer<K>.Default);
		}
		public int count{ get { return m_caches.Count;} }
		public V Get(K k){
			V v;
			TryGetValue(k, out v);
			return v;
		}
		public bool TryGetValue(K k, out V v){
			Node node;
			if (m_caches.TryGetValue(k, out node)){
				v = node.Value;
				return true;
			} else {
				v = default(V);
				return false;
			}
		}
		public bool ContainsKey(K k){
			return m_caches.ContainsKey(k);
		}
		public bool Add(K k, V v){
			// A duplicate key returns false and leaves the existing value and position unchanged.
			if (!m_caches.ContainsKey(k)){
				var cachenode = m_alloc._Alloc();
				cachenode.m_parent = this;
				cachenode.m_key = k;
				cachenode.m_value = v;
				// Links are reset because a node from a pooling allocator may still carry old
				// neighbors.
				cachenode.Previous = null;
				cachenode.Next     = null;
				if (Last != null){
					cachenode.Previous = Last;
					Last.Next = cachenode;
					Last = cachenode;
				} else {
					First = cachenode;
					Last  = cachenode;
				}
				m_caches.Add(k, cachenode);
				return true;
			} 
			return false;
		}
		public V Remove(K k){
			Node node;
			if (m_caches.TryGetValue(k, out node)){
				V v = node.Value;
				Remove(node);
				return v;
			}
			return default(V);
		}
		public V Remove(Node node){
			// A null parent marks a node that was already removed, so removing it again returns
			// default without error.
			if (node.parent == null){
				return default(V);
			}
			if (node.parent != this){
				throw new ArgumentException();
			}
			var val = node.Value;
			m_caches.Remove(node.Key);
			if (node.Previous != null){
				node.Previous.Next = node.Next;
			}
			if (node.Next != null){
				node.Next.Previous = node.Previous;
			}
			// First and Last move only after the neighbor links are patched, so removing the only
			// node leaves both null.
			if (node == First){
				First = First.Next;
			}
			if (node == Last){
				Last = Last.Previous;
			}
			node.m_parent = null;
			m_alloc._Free(node);
			return val;
		}
		public bool Update(K k, V v){
			Node oldNode;
			if (m_caches.TryGetValue(k, out oldNode))
			{
				//replace with new value
				oldNode.m_value = v;
				return true;
			}
			return false;
		}
		public void Clear(){
			m_caches.Clear();
			var node = First;
			while (node != null){
				// The dictionary is emptied first, then the nodes are handed back to the allocator
				// in list order.
				m_alloc._Free(node);
				node = node.Next;
			}
			First = null;
			Last  = null;
		}
		public V PopFirst(){
			return First != null ? Remove(First) : default(V);
		}
		public V PopLast(){
			return Last != null ? Remove(Last) : default(V);
		}
		public void ForEach(Action<Node> act){
			var current = First;
			while (current != null){
				var n = current;
				// The next node is read before act runs, so act may remove the node it receives.
				current = current.Next;
				act(n);
			}
		}
		public V Find(Predicate<V> pred){
			var current = First;
			while (current != null){
				var n = current;
				current = current.Next;
				if (pred(n.Value))
					return n.Value;
			}
			return default(V);
		}
		public IList<V> FindAll(Predicate<V> pred){
			IList<V> l = new List<V>(32);
			var current = First;
			while (current != null){
				var n = current;
				current = current.Next;
				if (pred(n.Value)){
					l.Add(n.Value);
				}
			}
			return l;
		}
		public class Node{
			internal MapVector<K, V> m_parent;
			internal K m_key;
			internal V m_value;
			public MapVector<K, V> parent{ get{ return m_parent;} }
			public K Key{ 
				get{ return m_key;}
			}
			public V Value{
				get{ return m_value;}
				// Setting Value on a node changes the value stored in the map, just as Update
				// does.
				set{m_value = value;}
			}
			public Node Previous{ 
				get;
				internal set;
			}
			public Node Next{
				get;
				internal set;
			}
		}
	}
}
