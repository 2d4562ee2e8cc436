/*
 * Checks the event lists, the object and byte-array pools, and the custom collections: vector, map
 * vector, binary heap, ring queue, LRU cache and the network double buffer. Each block traces a
 * short sequence of operations to an exact expected state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class ContainerTests
    {
        /// <summary>
        /// Auto goes back to its pool through Dispose, Plain through an explicit Free, and un
        /// counts UnInitialize calls on each.
        /// </summary>
        public class Auto : AutoRelease { public int un; public override void UnInitialize() { un++; } }
        public class Plain : IPoolable { public int un; public void UnInitialize() { un++; } }

        [Fact]
        public void ListenersAndPools()
        {
            var log = new List<string>();
            var acts = new ParamActions();
            Action a = () => log.Add("a");
            Action b = null;
            b = () => { log.Add("b"); acts.Rmv(b); };
            // a is added twice but fires once per Fire, so the duplicate is ignored; b removes
            // itself while firing, so it runs only in the first Fire, giving a, b, a.
            acts.Add(a); acts.Add(a); acts.Add(b);
            acts.Fire(); acts.Fire();
            Assert.Equal(new[] { "a", "b", "a" }, log);
            var p2 = new Param2Actions<int, string>();
            p2.Add((i, s) => log.Add(s + i));
            p2.Fire(5, "x");
            Assert.Equal("x5", log.Last());

            var auto = PoolObj<Auto>.Alloc();
            auto.Dispose();
            // A second Dispose of the same object must not uninitialize or pool it again: un stays
            // 1, and the next Alloc hands back that instance.
            auto.Dispose();
            Assert.Equal(1, auto.un);
            Assert.Same(auto, PoolObj<Auto>.Alloc());
            var plain = PoolObj<Plain>.Alloc();
            PoolObj<Plain>.Free(plain);
            Assert.Equal(1, plain.un);
            Assert.Same(plain, PoolObj<Plain>.Alloc());

            // Sizes round up to a power of two, so 100 gives 128, and the freed 128-byte buffer
            // serves a later request for 65.
            var bytes = PoolByteArrayAlloc.Alloc(100);
            Assert.Equal(128, bytes.Length);
            PoolByteArrayAlloc.Free(bytes);
            Assert.Same(bytes, PoolByteArrayAlloc.Alloc(65));
            Assert.Equal(5000, PoolByteArrayAlloc.Alloc(5000).Length);
            Assert.Empty(PoolByteArrayAlloc.Alloc(0));
        }

        [Fact]
        public void Collections()
        {
            var v = new CVector<int>(2);
            for (int i = 0; i < 5; i++) v.Add(i);
            // The initial capacity of 2 grows as needed; inserting 9 at index 1 gives 0, 9, 1, 2,
            // 3, 4, and Remove(3) takes out the value 3, leaving 0, 9, 1, 2, 4.
            v.Insert(1, 9);
            v.Remove(3);
            Assert.Equal(new[] { 0, 9, 1, 2, 4 }, v.ToArray());
            // Pop takes the last item, 4, and the value 1 sits at index 2.
            Assert.Equal((4, 2), (v.Pop(), v.FindIndex(x => x == 1)));

            var map = new MapVector<string, int>();
            map.Add("a", 1); map.Add("b", 2); map.Add("c", 3);
            // A duplicate key returns false, and Remove returns the removed value 2.
            Assert.False(map.Add("a", 5));
            Assert.Equal(2, map.Remove("b"));
            // PopFirst returns a's 1, leaving c's 3 first and one entry, so the count is 1.
            Assert.Equal((1, 3, 2), (map.PopFirst(), map.First.Value, map.count + 1));

            var heap = new BinaryStack<int>((x, y) => x.CompareTo(y));
            foreach (var x in new[] { 5, 1, 8, 3, 9, 2, 7 }) heap.Add(x);
            // Find gives the index of 8, and Remove deletes at that index; the items then pop in
            // ascending order under the comparer.
            heap.Remove(heap.Find(x => x == 8));
            var popped = new List<int>();
            while (heap.count > 0) popped.Add(heap.Pop());
            Assert.Equal(new[] { 1, 2, 3, 5, 7, 9 }, popped);
            heap = new BinaryStack<int>((x, y) => x - y);
            foreach (var x in new[] { 50, 10, 80, 30 }) heap.Add(x);
            // Writing through the indexer replaces 80 with 5, and the heap reorders so 5 pops
            // first.
            heap[heap.Find(x => x == 80)] = 5;
            popped.Clear();
            while (heap.count > 0) popped.Add(heap.Pop());
            Assert.Equal(new[] { 5, 10, 30, 50 }, popped);

            var q = new LoopQueue<int>(2);
            q.Enqueue(1); q.Enqueue(2);
            // A full LoopQueue throws on Enqueue, while EnqueueAndGrowIfFull grows it. The tuple
            // is evaluated left to right: count 3, Dequeue gives 1, then index 1 from the head is
            // 3.
            Assert.Throws<OutOfMemoryException>(() => q.Enqueue(3));
            q.EnqueueAndGrowIfFull(3);
            Assert.Equal((3, 1, 3), (q.Count, q.Dequeue(), q[1]));

            var lru = new LRUCache<string, int>(2);
            var evicted = new List<int>();
            lru.onRmv.Add(evicted.Add);
            lru.Insert("a", 1); lru.Insert("b", 2);
            // Reading a marks it as recently used, so inserting c over capacity 2 evicts b, onRmv
            // receives 2, and GetAll lists the newest first.
            lru.Get("a");
            lru.Insert("c", 3);
            Assert.Equal(new[] { 2 }, evicted);
            Assert.Equal(new[] { 3, 1 }, lru.GetAll());

            var db = new Net.DoubleBuffer<int>();
            db.Add(1); db.Add(2);
            // GetAndSwap returns the items added so far in order and switches buffers, so the next
            // swap holds only 3.
            var got = db.GetAndSwap();
            Assert.Equal((2, 1, 2), (got.Count, got[0], got[1]));
            var seen = new List<int>();
            foreach (var x in got) seen.Add(x);
            Assert.Equal(new[] { 1, 2 }, seen);
            db.Add(3);
            Assert.Equal(3, db.GetAndSwap()[0]);
        }
    }
}
