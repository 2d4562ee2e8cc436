/*
 * Encodes one HttpProto holding an instance of every registered message id, decodes it back, and
 * checks the headers, the message types and each message's serialized bytes. Fill builds those
 * instances by reflection, giving nested ints values that depend on their depth. The last part
 * covers a bare error code and the COMPRESS operation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using garderel.pps;
using Net;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class ProtocolTests
    {
        // Gives every public field of a message a value that differs from its default.
        internal static object Fill(Type t, int depth = 0)
        {
            // Adding depth makes ints differ between nesting levels.
            if (t == typeof(int)) return 7 + depth;
            if (t == typeof(long)) return 1L << 40;
            if (t == typeof(bool)) return true;
            if (t == typeof(string)) return "s\u00e9" + depth;
            if (t == typeof(byte[])) return new byte[] { 1, 2, 3 };
            if (t == typeof(TypeId)) return (TypeId)12034;
            if (t.IsEnum) return Enum.GetValues(t).Cast<object>().Last();
            if (t.IsArray)
            {
                var a = Array.CreateInstance(t.GetElementType(), 2);
                for (int i = 0; i < 2; i++) a.SetValue(Fill(t.GetElementType(), depth + 1), i);
                return a;
            }
            var o = Activator.CreateInstance(t);
            // Lists get one element of their first generic argument's type; other classes have
            // each public instance field filled recursively.
            if (o is IList l) { l.Add(Fill(t.GetGenericArguments()[0], depth + 1)); return o; }
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                f.SetValue(o, Fill(f.FieldType, depth + 1));
            return o;
        }

        [Fact]
        public void EveryMessageThroughHttpProtoAndBack()
        {
            if (Logger.Instance == null) new Logger(null);
            var protos = new Protos(null);
            ProtoReg.Register();
            NetHelper.factory = Protos.manager;
            // Every constant on PID must map to a registered type, so the list holds no null.
            var types = typeof(PID).GetFields().Select(f => protos.GetTypeUseID((int)f.GetValue(null))).ToList();
            Assert.DoesNotContain(null, types);

            var send = new HttpProto { code = 0 };
            send.headers.Add(new KeyValuePair<int, string>('i', "42"));
            // The null header value must come back as null for the header comparison to pass.
            send.headers.Add(new KeyValuePair<int, string>('m', null));
            foreach (var t in types) send.protos.Add(Fill(t));
            var bs = new BlockStream(64);
            var os = new CodeStream(bs);
            NetHelper.Encode(send, os);
            var sent = bs.ToArray();

            // The encoded bytes are written back into the same stream from the start before
            // decoding, and decoding must consume exactly all of them.
            os.SetLength(0);
            os.Write(sent, 0, sent.Length);
            os.Seek(0, System.IO.SeekOrigin.Begin);
            var recv = (HttpProto)NetHelper.Decode(os);
            Assert.Equal(os.Length, os.Position);
            Assert.Equal(send.headers, recv.headers);
            Assert.Equal(types, recv.protos.Select(p => p.GetType()));
            for (int i = 0; i < types.Count; i++)
                Assert.Equal(ConfigTests.Bytes((ISerializable)send.protos[i]), ConfigTests.Bytes((ISerializable)recv.protos[i]));

            var err = new System.IO.MemoryStream();
            // Code 3 with no messages decodes to that code and an empty protos list.
            NetHelper.Encode(new HttpProto { code = 3 }, new CodeStream(err));
            err.Position = 0;
            var back = (HttpProto)NetHelper.Decode(new CodeStream(err));
            Assert.Equal((3, 0), (back.code, back.protos.Count));
            var zipped = new System.IO.MemoryStream();
            // A single message sent with the COMPRESS operation decodes back to one message.
            NetHelper.Encode(new HttpProto { oper = HttpProto.COMPRESS, protos = { send.protos[0] } }, new CodeStream(zipped));
            zipped.Position = 0;
            Assert.Single(((HttpProto)NetHelper.Decode(new CodeStream(zipped))).protos);
        }
    }
}
