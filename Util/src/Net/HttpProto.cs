/*
 * Defines a message envelope that carries a result code, string headers keyed by integers and a
 * list of nested protocol objects, and serializes them through an IStream. Write and Read use the
 * same field order: first the code, then, only when the code is 0, the oper flags, the header
 * count and its key/value pairs, the proto count and each proto encoded through NetHelper. Nested
 * protos therefore depend on the factory assigned to NetHelper.
 */
using System.Collections.Generic;
using Util;

namespace Net
{
    public partial class HttpProto : ISerializable, System.IDisposable
    {
        /// <summary>
        /// Fixed protocol id. The factory's Alloc maps this id straight to HttpProto without any
        /// registration.
        /// </summary>
        public const int PID = 1;                    //协议类型
        public const int COMPRESS = 1;               //是否需要压缩
        public int code;//返回码
        public int oper;//操作符--是否采用压缩
        public List<KeyValuePair<int, string>> headers = new List<KeyValuePair<int, string>>();
        public List<object> protos = new List<object>();
        public int pId { get { return PID; } }

        /// <summary>
        /// Only the nested proto list is cleared; code, oper and headers keep their values.
        /// </summary>
        public void Dispose()
        {
            protos.Clear();
        }
    }
    partial class HttpProto
    {
        public void Write(IStream os)
        {
            //返回码--0成功 1-文本错误
            os.WriteInt32(code);
            if (code == 0)
            {
                os.WriteInt32(oper);

                os.WriteInt32(headers.Count);

                for (int i = 0; i < headers.Count; i++)
                {
                    KeyValuePair<int, string> kv = headers[i];
                    os.WriteInt32(kv.Key);
                    os.WriteString(kv.Value);
                }

                os.WriteInt32(protos.Count);
                long b = os.Position;
                for (int i = 0; i < protos.Count; i++)
                {
                    NetHelper.Encode(protos[i], os);
                }
                long e = os.Position;

                if ((oper & COMPRESS) == COMPRESS)
                {
                    if (e - b > 1024)
                    {
                    }
                }
            }
        }


        public void Read(IStream os)
        {
            // Read appends to the existing headers and protos lists without clearing them. A
            // reused instance must be emptied first, or it keeps the entries of the previous
            // message.
            code = os.ReadInt32();
            if (code == 0)
            {
                oper = os.ReadInt32();
                int size = os.ReadInt32();

                for (int i = 0; i < size; i++)
                {
                    int nameId = os.ReadInt32();
                    string value = os.ReadString();
                    headers.Add(new KeyValuePair<int, string>(nameId, value));
                }

                size = os.ReadInt32();
                if ((oper & COMPRESS) == COMPRESS)
                {
                    //只装配请求; Write尚未压缩, 协议仍按原样读取
                }
                for (int i = 0; i < size; i++)
                {
                    protos.Add(NetHelper.Decode(os));
                }
            }
        }
    }
}
