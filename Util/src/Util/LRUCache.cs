/*
 * A least-recently-used cache: a dictionary maps each key to its node in a linked list whose head
 * holds the most recently used entry. Get, TryGetValue and Update move the entry to the head,
 * while Insert adds at the head and then evicts from the tail while over capacity. onRmv fires for
 * evicted values and for every value on DeleteAll, but not on Remove.
 */
using System;
using System.Collections.Generic;

namespace Util{
	public sealed class LRUCache<K, V> : ICache<K, V>{
		private LinkedList<CacheNode>  m_nodes = new LinkedList<CacheNode>();
		private Dictionary<K, LinkedListNode<CacheNode>> m_caches = new Dictionary<K, LinkedListNode<CacheNode>>();
		/// <summary>
		/// The maximum entry count; with 0, every Insert evicts its own entry at once.
		/// </summary>
		private int m_cacheSize = 1024;
		public readonly Param1Actions<V> onRmv = new Param1Actions<V>();
		public LRUCache(){}
		public LRUCache(int cacheSize){
			m_cacheSize =cacheSize;
		}
		public V Get(K k){
			V v;
			TryGetValue(k, out v);
			return v;
		}
		public bool TryGetValue(K k, out V v){
			LinkedListNode<CacheNode>  node;
			if (m_caches.TryGetValue(k, out node)){
				//move to head
				m_nodes.Remove(node);
				m_nodes.AddFirst(node);

				//caculate the result
				v = node.Value.value;
				return true;
			} else {
				v = default(V);
				return false;
			}
		}
		public bool ContainsKey(K k){
			// Does not count as a use, so the entry keeps its position.
			return m_caches.ContainsKey(k);
		}
		public void Insert(K k, V v){
			// An existing key is left untouched and not promoted; InsertOrReplace is the way to
			// overwrite.
			if (!m_caches.ContainsKey(k)){
				var cachenode = new CacheNode(k, v);
				var node = m_nodes.AddFirst(cachenode);
				m_caches.Add(k, node);
				Walk();
			}
		}
		public V Remove(K k){
			LinkedListNode<CacheNode> node;
			if (m_caches.TryGetValue(k, out node)){
				m_nodes.Remove(node);
				m_caches.Remove(k);
				return node.Value.value;
			}
			return default(V);
		}
		public bool Update(K k, V v){
			LinkedListNode<CacheNode> oldNode;
			if (m_caches.TryGetValue(k, out oldNode))
			{
				//move to head
				m_nodes.Remove(oldNode); 
				m_nodes.AddFirst(oldNode);
				//replace with new value
				oldNode.Value.value = v;
				return true;
			}
			return false;
		}
		public void DeleteAll(){
			var current = m_nodes.First;
			while (current != null){
				var n = current.Value;
				current = current.Next;
				// Handlers see values from most to least recent before the maps are cleared.
				onRmv.Fire(n.value);
			}
			m_caches.Clear();
			m_nodes.Clear();
		}
		public V FullSearch(Predicate<V> pred){
			var current = m_nodes.First;
			while (current != null){
				if (pred(current.Value.value)){
					return current.Value.value;
				}
				current = current.Next;
			}
			return default(V);
		}
		public void InsertOrReplace(K k, V v){
			if (!Update(k, v)){
				Insert(k, v);
			}
		}
		
		private void Walk(){
			// E.g. with size 2, after inserting a, b and c, a sits at the tail and gets evicted.
			while (m_caches.Count > m_cacheSize){
				var node = m_nodes.Last;
				m_nodes.RemoveLast();
				m_caches.Remove(node.Value.key);
				onRmv.Fire(node.Value.value);
			}	
		}
		public IList<V> GetAll(){
			var l = new List<V>();
			for (var node = m_nodes.First; node != null; node = node.Next){
				l.Add(node.Value.value);
			}
			return l;
		}
		public int Count(){
			return m_nodes.Count;
		}
		class CacheNode{
			public K key;
			public V value;
			public CacheNode(K k, V v){
				key = k;
				value = v;
			}
		}
	}
}
