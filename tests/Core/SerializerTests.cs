/*
 * Round-trips a record with many field kinds through four serializers (DeBinary, DeJson, CuaBinary
 * and CuaJson), using the DeJson output of the changed record as the expected form. The Cua
 * serializers run with both the plain type and the type obtained from a VM.Env, and the test pins
 * down how each format handles nulls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class SerializerTests
    {
        public enum Kind { A, B = 5 }
        public class Sub { public int x; public string s; }
        public class Opt { public int? n, none; public char c; }
        public class Rec
        {
            public int i = -3;
            public long l = 1L << 40;
            public float f = 1.5f;
            public double d = -0.25;
            public bool b = true;
            public short sh = 300;
            public string str = "h\u00e9\"llo\n";
            public Kind k = Kind.B;
            public byte[] raw = { 0, 255 };
            public int[] arr = { 1, 2 };
            public List<Sub> subs = new List<Sub> { new Sub { x = 1, s = "a" }, new Sub { x = 2, s = "b" } };
            public Dictionary<string, int> map = new Dictionary<string, int> { { "k", 9 } };
            public Sub one = new Sub { x = 3, s = "c" };
            /// <summary>
            /// Ignore keeps skipped out of the output: Changed sets 99, yet the binary read yields
            /// the default 11.
            /// </summary>
            [Ignore] public int skipped = 11;
        }

        /// <summary>
        /// Changed alters a few fields, empties a string and an array, and keeps the rest at their
        /// defaults, so the round-trips cover both.
        /// </summary>
        static Rec Changed()
        {
            return new Rec { i = 4, str = "", k = Kind.A, arr = new int[0], subs = new List<Sub> { new Sub { x = 8, s = "z" } }, skipped = 99 };
        }

        [Fact]
        public void BinaryAndJsonRoundTrips()
        {
            var env = new VM.Env();
            var expected = DeJson.Serializer.Write(Changed());

            var ms = new MemoryStream();
            DeBinary.Serializer.Write(Changed(), new RawStream(ms));
            ms.Position = 0;
            var rec = DeBinary.Serializer.Read<Rec>(new RawStream(ms));
            Assert.Equal((expected, 11), (DeJson.Serializer.Write(rec), rec.skipped));

            Assert.Equal(expected, DeJson.Serializer.Write(DeJson.Serializer.Read<Rec>(DeJson.Serializer.Write(Changed()))));
            Assert.Null(DeJson.Serializer.Read<Rec>("null"));
            // An enum field can be read from its name.
            Assert.Equal(Kind.B, DeJson.Serializer.Read<Rec>("{\"k\":\"B\"}").k);
            ms = new MemoryStream();
            // Binary keeps no null for nested objects: a null one and a null list element read
            // back as default objects with x 0.
            DeBinary.Serializer.Write(new Rec { one = null, subs = new List<Sub> { null } }, new RawStream(ms));
            ms.Position = 0;
            rec = DeBinary.Serializer.Read<Rec>(new RawStream(ms));
            Assert.Equal((0, 0), (rec.one.x, rec.subs[0].x));
            Assert.Equal(("[null]", "{\"k\":null}"), (DeJson.Serializer.Write(new List<Sub> { null }), DeJson.Serializer.Write(new Dictionary<string, Sub> { { "k", null } })));
            // The nullable n keeps 5, the unset none stays null, and the char c stays 'a'.
            var opt = DeJson.Serializer.Read<Opt>(DeJson.Serializer.Write(new Opt { n = 5, c = 'a' }));
            Assert.Equal((5, (int?)null, 'a'), (opt.n, opt.none, opt.c));

            foreach (var type in new object[] { typeof(Rec), env.GetType(typeof(Rec)) })
            {
                ms = new MemoryStream();
                CuaBinary.Serializer.Write(Changed(), new RawStream(ms));
                ms.Position = 0;
                // Reading the Cua binary output with either type must match the DeJson form.
                Assert.Equal(expected, DeJson.Serializer.Write(CuaBinary.Serializer.Read(type, new RawStream(ms))));
                Assert.Equal(expected, DeJson.Serializer.Write(CuaJson.Serializer.Read(type, CuaJson.Serializer.Write(Changed()))));
            }
            Assert.Equal(new List<int> { 3 }, CuaJson.Serializer.Read(typeof(List<int>), CuaJson.Serializer.Write(new List<int> { 3 })));
            // Null values: JSON null for an element or map value, a default nested object in binary, an empty byte[] in JSON.
            Assert.Equal(("[null]", "{\"k\":null}"), (CuaJson.Serializer.Write(new List<Sub> { null }), CuaJson.Serializer.Write(new Dictionary<string, Sub> { { "k", null } })));
            // A null byte array written to JSON reads back as an empty array.
            Assert.Empty(((Rec)CuaJson.Serializer.Read(env.GetType(typeof(Rec)), CuaJson.Serializer.Write(new Rec { raw = null }))).raw);
            ms = new MemoryStream();
            CuaBinary.Serializer.Write(new Rec { one = null }, new RawStream(ms));
            ms.Position = 0;
            var one = ((Rec)CuaBinary.Serializer.Read(env.GetType(typeof(Rec)), new RawStream(ms))).one;
            // The nested object's string comes back empty rather than null.
            Assert.Equal((0, ""), (one.x, one.s));
        }
    }
}
