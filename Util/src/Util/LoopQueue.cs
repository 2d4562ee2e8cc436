/*
 * A circular FIFO queue on an array with one spare slot, so front == rear means empty and rear+1
 * == front means full. Enqueue throws when full, and EnqueueAndGrowIfFull doubles the array first.
 * Indexer positions are offsets from the front.
 */
using System;

namespace Util{
	// can only store 31 elements in default constructor
	public sealed class LoopQueue<T>{
		private T[] m_value;
		private int m_front;
		private int m_rear;
		private int m_capcity {
			get { return m_value.Length; }
		}
		public int Count {
			// Adding the length before the modulo handles wrap-around: length 32, front 30 and
			// rear 2 give a count of 4.
			get { return (this.m_rear - this.m_front + m_capcity) % (m_capcity);}
		}
		
		public int Capcity{
			get { return m_value.Length - 1; }
		}
		public bool Full(){
			return this.m_front % m_capcity == (this.m_rear + 1) % m_capcity;
		}
		public bool Empty(){
			return this.m_front == this.m_rear;
		}

		public LoopQueue(int capcity = 31){
			m_value = new T[capcity + 1];
			Clear();
		}

		public void Clear() {
			this.m_front = 0;
			this.m_rear  = 0;
		}
		public int Discard(int count){
			// Clamps to the current count and returns how many items were dropped.
			if (count > Count){
				count = Count;
			}
			m_front = (m_front + count) % m_capcity;
			return count;
		}
		public void Enqueue(T val){
			if (!Full()){
				this.m_value[this.m_rear] = val;
				this.m_rear = (++this.m_rear)%m_capcity;
			} else {
				throw new OutOfMemoryException("queue is full");
			}
		}
		public void EnqueueAndGrowIfFull(T val){
			if (Full()){
				// Copies the items in queue order to the start of a doubled array, e.g. 32 slots
				// become 64, holding up to 63 items.
				T[] buffer = new T[m_value.Length*2];
				int c = Count;
				for (int i = 0; i < c; i ++)
					buffer[i] = m_value[(i + m_front)%m_capcity];
				m_value = buffer;
				this.m_front = 0;
				this.m_rear  = c;
			}
			Enqueue(val);
		}
		public T Dequeue(){
			if (!Empty()) {
				T val = this.m_value[this.m_front];
				this.m_front = (++this.m_front)%m_capcity;
				return  val;
			} else {
				throw new InvalidOperationException("queue is empty");
			}
		}
		public T Peek(){
			// There is no empty check: on an empty queue this returns whatever the front slot
			// holds.
			return this.m_value[m_front % m_capcity];
		}
		public T this[int index]{
			get{
				if (index < Count)
					return m_value[(m_front + index) % m_capcity];
				else
					throw new IndexOutOfRangeException();
			}
			set{
				if (index < Count)
					m_value[(m_front + index) % m_capcity] = value;
				else
					throw new IndexOutOfRangeException();
			}
		}
	}
}
