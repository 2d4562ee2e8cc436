/*
 * Message types that write themselves to an IStream as tagged fields: each field is an int tag
 * followed by its value, and a 0 tag ends the object. Read keeps taking tags until it meets one
 * that is 0 or less. Because tags are matched by number, fields may arrive in any order, and a
 * field whose tag never appears keeps its current value.
 */
using Util;

namespace garderel.pps
{
	/// <summary>
	/// ProtoRangeValue
	/// </summary>
	public  class ProtoRangeValue : Util.ISerializable
	{
		public int cur;
		public int max;

		/// <summary>
		/// Writes tag 1 then cur, tag 2 then max, then the terminating 0.
		/// </summary>
		public void Write(IStream os)
		{
			os.WriteInt32(1);
			os.WriteInt32(cur);
			os.WriteInt32(2);
			os.WriteInt32(max);
			os.WriteInt32(0);
		}
		public void Read(IStream os)
		{
			int fieldType;
			while( (fieldType = os.ReadInt32()) > 0 )
			{
				switch( fieldType )
				{
					case 1:
						cur = os.ReadInt32(); 
						break;
					case 2:
						max = os.ReadInt32(); 
						break;
				}
			}
		}

	}

	/// <summary>
	/// ProtoTask
	/// </summary>
	public  class ProtoTask : Util.ISerializable
	{
		public int mId;
		public ProtoStatus status;
		public int clue;

		/// <summary>
		/// Tags 1, 2 and 3 carry mId, status and clue; the trailing 0 marks the end for Read.
		/// </summary>
		public void Write(IStream os)
		{
			os.WriteInt32(1);
			os.WriteInt32(mId);
			os.WriteInt32(2);
			os.WriteInt32((int)status);
			os.WriteInt32(3);
			os.WriteInt32(clue);
			os.WriteInt32(0);
		}
		public void Read(IStream os)
		{
			int fieldType;
			while( (fieldType = os.ReadInt32()) > 0 )
			{
				switch( fieldType )
				{
					case 1:
						mId = os.ReadInt32(); 
						break;
					case 2:
						// The enum travels as its int value and is cast back here, so any int
						// arrives even if it names no member.
						status = (ProtoStatus)os.ReadInt32(); 
						break;
					case 3:
						clue = os.ReadInt32(); 
						break;
				}
			}
		}

    }
    public class ProtoDrop : Util.ISerializable
    {
        public int id; // 掉落物品编号
        public int count; // 掉落数量

        /// <summary>
        /// Same tag layout as ProtoRangeValue: tag 1 then id, tag 2 then count.
        /// </summary>
        public void Write(IStream os)
        {
            os.WriteInt32(1);
            os.WriteInt32(id);
            os.WriteInt32(2);
            os.WriteInt32(count);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int fieldType;
            while ((fieldType = os.ReadInt32()) > 0)
            {
                switch (fieldType)
                {
                    case 1:
                        id = os.ReadInt32();
                        break;
                    case 2:
                        count = os.ReadInt32();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// TriggerRequest: 主动刷新协议
    /// </summary>
    public class TriggerRequest : Util.ISerializable
	{
		/// <summary>
		/// Has no fields, so only the terminating 0 tag is written.
		/// </summary>
		public void Write(IStream os)
		{
			os.WriteInt32(0);
		}
		public void Read(IStream os)
		{
			// No tags are expected; the loop just consumes tags until the terminator.
			int fieldType;
			while( (fieldType = os.ReadInt32()) > 0 )
			{
				switch( fieldType )
				{
				}
			}
		}

	}

	/// <summary>
	/// TriggerResponse
	/// </summary>
	public  class TriggerResponse : Util.ISerializable
	{
		public int ret;

		public void Write(IStream os)
		{
			// Tag 1 carries ret, followed by the 0 terminator.
			os.WriteInt32(1);
			os.WriteInt32(ret);
			os.WriteInt32(0);
		}
		public void Read(IStream os)
		{
			int fieldType;
			while( (fieldType = os.ReadInt32()) > 0 )
			{
				switch( fieldType )
				{
					case 1:
						ret = os.ReadInt32(); 
						break;
				}
			}
		}

	}

}
