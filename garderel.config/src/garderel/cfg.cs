/*
 * Defines config row types that each write their fields to an IStream as tagged values and read
 * them back. Write emits an int tag before each field and a 0 tag at the end. Read keeps reading
 * tags until one is not positive and dispatches each tag through a switch, so both methods must
 * agree on the tag numbers. Nested types such as _lv, _entry, _day, _cond and _limit are written
 * inline in their parent's stream using the same scheme. A parent's Read hands the stream to the
 * child, which consumes everything up to and including the child's own 0 tag.
 */
using Util;
using System;
using System.Collections.Generic;


namespace garderel
{
	namespace cfg
	{

		/// <summary>
		/// A row keyed by id that holds a list of levels. Under tag 2 it stores a count followed by
		/// that many _lv records.
		/// </summary>
		public class achieve : ISerializable
		{
			public class _lv : ISerializable
			{
				public _finish[] conds;
				public string name;
				public string des;
				public _item drop;
				public string link;

				public void Write(IStream os)
				{
					os.WriteInt32(1);
					// Tag 1 is always written, and a null conds is stored as a count of 0. After
					// Read, that field becomes an empty array rather than null.
					if (conds != null)
					{
						os.WriteInt32(conds.Length);
						for (int i = 0; i < conds.Length; i++)
						{
							conds[i].Write(os);
						}
					}
					else
					{
						os.WriteInt32(0);
					}
					os.WriteInt32(2); os.WriteString(name);
					os.WriteInt32(3); os.WriteString(des);
					// drop is optional: tag 4 and its payload are left out when drop is null, and
					// Read then leaves drop untouched.
					if (drop != null)
					{
						os.WriteInt32(4);
						drop.Write(os);
					}
					os.WriteInt32(5); os.WriteString(link);
					os.WriteInt32(0);
				}

				public void Read(IStream os)
				{
					int iter;
					// For example, a _lv with only a name and a link is read as tags 1 (count 0),
					// 2, 3, 5 and then 0, which ends the loop.
					while ((iter = os.ReadInt32()) > 0)
					{
						switch (iter)
						{
							case 1:
								int count = os.ReadInt32();
								conds = new _finish[count];
								for (int i = 0; i < count; i++)
								{
									_finish val = new _finish();
									val.Read(os);
									conds[i] = val;
								}
								break;
							case 2: name = os.ReadString(); break;
							case 3: des = os.ReadString(); break;
							case 4:
								// An existing drop object is reused and filled in place rather
								// than replaced.
								if (drop == null)
								{
									drop = new _item();
								}
								drop.Read(os);
								break;
							case 5: link = os.ReadString(); break;
						}
					}
				}
			}
			[PrimaryKey]
			public int id;
			[ExcelX2]
			public List<_lv> lvs = new List<_lv>();

			public void Write(IStream os)
			{
				os.WriteInt32(1); os.WriteInt32(id);
				os.WriteInt32(2);
				// lvs is never null here because the field initializer creates it. A count of 0
				// writes no level records.
				os.WriteInt32(lvs.Count);
				for (int i=0;i<lvs.Count;i++)
				{
					lvs[i].Write(os);
				}
				os.WriteInt32(0);
			}

			public void Read(IStream os)
			{
				int iter;
				while ((iter = os.ReadInt32()) > 0)
				{
					switch (iter)
					{
						case 1: id = os.ReadInt32(); break;
						case 2:
							int count2 = os.ReadInt32();
							// Levels are appended to the existing list without clearing it, so
							// reading into an instance that already holds levels adds to them.
							for (int i = 0; i < count2; i++)
							{
								_lv val = new _lv();
								val.Read(os);
								lvs.Add(val);
							}
							break;
					}
				}
			}
		}

		public class sign : ISerializable
		{
			[PrimaryKey]
			public int id;
			public int dayContinue;
			public int money;

			/// <summary>
			/// Three int fields go under tags 1 to 3, followed by the terminating 0.
			/// </summary>
			public void Write(IStream os)
			{
				os.WriteInt32(1); os.WriteInt32(id);
				os.WriteInt32(2); os.WriteInt32(dayContinue);
				os.WriteInt32(3); os.WriteInt32(money);
				os.WriteInt32(0);
			}

			public void Read(IStream os)
			{
				int iter;
				while ((iter = os.ReadInt32()) > 0)
				{
					switch (iter)
					{
						case 1: id = os.ReadInt32(); break;
						case 2: dayContinue = os.ReadInt32(); break;
						case 3: money = os.ReadInt32(); break;
					}
				}
			}
		}

		public class activity : ISerializable
		{
			public enum Type { SevenRank = 1 }
			public class _entry : ISerializable
			{
				public int tId;
				public string name;
				public _finish cond;
				public _item drop;
				public string link;

				public void Write(IStream os)
				{
					os.WriteInt32(1); os.WriteInt32(tId);
					os.WriteInt32(2); os.WriteString(name);
					// cond is optional under tag 3 and is skipped when null. Read then leaves the
					// field as it was.
					if (cond != null)
					{
						os.WriteInt32(3);
						cond.Write(os);
					}
					if (drop != null)
					{
						os.WriteInt32(4);
						drop.Write(os);
					}
					os.WriteInt32(5); os.WriteString(link);
					os.WriteInt32(0);
				}

				public void Read(IStream os)
				{
					int iter;
					while ((iter = os.ReadInt32()) > 0)
					{
						switch (iter)
						{
							case 1: tId = os.ReadInt32(); break;
							case 2: name = os.ReadString(); break;
							case 3:
								if (cond == null)
								{
									cond = new _finish();
								}
								cond.Read(os);
								break;
							case 4:
								// As with cond, an existing drop is reused and read into rather
								// than replaced.
								if (drop == null)
								{
									drop = new _item();
								}
								drop.Read(os);
								break;
							case 5: link = os.ReadString(); break;
						}
					}
				}
			}

			public class _day : ISerializable
			{
				public int mId;
				public string name;
				[ExcelX2]
				public List<_entry> entries = new List<_entry>();

				public void Write(IStream os)
				{
					os.WriteInt32(1); os.WriteInt32(mId);
					os.WriteInt32(2); os.WriteString(name);
					// Entries use tag 4 while tag 3 is never written. Read's case 4 must stay in
					// step with this number.
					os.WriteInt32(4);
					os.WriteInt32(entries.Count);
					for (int i=0;i<entries.Count;i++)
					{
						entries[i].Write(os);
					}
					os.WriteInt32(0);
				}

				public void Read(IStream os)
				{
					int iter;
					while ((iter = os.ReadInt32()) > 0)
					{
						switch (iter)
						{
							case 1: mId = os.ReadInt32(); break;
							case 2: name = os.ReadString(); break;
							case 4:
								int count4 = os.ReadInt32();
								// Entries are appended to the list, so a fresh _day is expected
								// before Read.
								for (int i = 0; i < count4; i++)
								{
									_entry val = new _entry();
									val.Read(os);
									entries.Add(val);
								}
								break;
						}
					}
				}
			}
			[PrimaryKey]
			public int id;
			public int level;
			public int date;
			[ExcelX2]
			public List<_day> days = new List<_day>();

			public void Write(IStream os)
			{
				os.WriteInt32(1); os.WriteInt32(id);
				os.WriteInt32(2); os.WriteInt32(level);
				os.WriteInt32(3); os.WriteInt32(date);
				// Days follow date (tag 3) under tag 4, written as a count and then each _day
				// record with its own terminator.
				os.WriteInt32(4);
				os.WriteInt32(days.Count);
				for (int i=0;i<days.Count;i++)
				{
					days[i].Write(os);
				}
				os.WriteInt32(0);
			}

			public void Read(IStream os)
			{
				int iter;
				while ((iter = os.ReadInt32()) > 0)
				{
					switch (iter)
					{
						case 1: id = os.ReadInt32(); break;
						case 2: level = os.ReadInt32(); break;
						case 3: date = os.ReadInt32(); break;
						case 4:
							// Days are appended without clearing, matching how lvs and entries are
							// read.
							int count4 = os.ReadInt32();
							for (int i = 0; i < count4; i++)
							{
								_day val = new _day();
								val.Read(os);
								days.Add(val);
							}
							break;
					}
				}
			}
		}

		public class special : ISerializable
		{
			/// <summary>
			/// Several names map to each of the five values. For instance, GetMoney, VipExp and
			/// DOUBLE all equal 1.
			/// </summary>
			public enum Type
			{
				DoubleAward 		= 1,
				AutoService			= 2,
				NormCustomer		= 3,
				QuickCustomer       = 4,
				GetMoney = DoubleAward, VipExp = DoubleAward, DOUBLE = DoubleAward,
				Use_Coin = AutoService, Auto = AutoService,
				Customer = NormCustomer, LvelMaxCustomers = NormCustomer, custom_limit = NormCustomer,
				Level_Up = QuickCustomer, AddCustomers = QuickCustomer, ADD_CUSTOMER = QuickCustomer, custom_clear = QuickCustomer,
				/// <summary>
				/// Money_Coin refers to BankDoubleCoin before that member is declared, which C#
				/// enums allow; both equal 5.
				/// </summary>
				Money_Coin = BankDoubleCoin,
				BankDoubleCoin      = 5
			}
			[PrimaryKey]
			public int id;
			public string name;
			public int value;
			public int count;

			public void Write(IStream os)
			{
				os.WriteInt32(1); os.WriteInt32(id);
				os.WriteInt32(2); os.WriteString(name);
				os.WriteInt32(3); os.WriteInt32(value);
				os.WriteInt32(4); os.WriteInt32(count);
				os.WriteInt32(0);
			}

			public void Read(IStream os)
			{
				int iter;
				while ((iter = os.ReadInt32()) > 0)
				{
					switch (iter)
					{
					case 1: id = os.ReadInt32(); break;
					case 2: name = os.ReadString(); break;
					case 3: value = os.ReadInt32(); break;
					case 4: count = os.ReadInt32(); break;
					}
				}
			}
		}

		public class wxdakuan : ISerializable
		{
			public enum CondType
			{
				AD 				= 1,
				Exp 			= 2,
				SignTotal 		= 3,
				Friend 			= 4,
				DailyAD 		= 5,
				/// <summary>
				/// GIRL is 0, a value no other member has and the same as default(CondType), so an
				/// unset _cond.type compares equal to GIRL.
				/// </summary>
				LEVEL = Exp, DAY = SignTotal, FRIEND = Friend, GIRL = 0,
			}
			public class _cond : ISerializable
			{
				public CondType type;
				public int value;

				public void Write(IStream os)
				{
					// The enum is stored as its plain int value.
					os.WriteInt32(1); os.WriteInt32((int)type);
					os.WriteInt32(2); os.WriteInt32(value);
					os.WriteInt32(0);
				}

				public void Read(IStream os)
				{
					int iter;
					while ((iter = os.ReadInt32()) > 0)
					{
						switch (iter)
						{
							// The cast accepts any int, so a number with no matching member is
							// kept as it is without an error.
							case 1: type = (CondType)os.ReadInt32(); break;
							case 2: value = os.ReadInt32(); break;
						}
					}
				}
			}
			public enum LimitType
			{
				Daily 			= 1,
				/// <summary>
				/// VALUE_MAX refers to Total ahead of Total's declaration and therefore equals 2.
				/// </summary>
				DAILY_MAX = Daily, VALUE_MAX = Total,
				Total			= 2
			}
			public class _limit : ISerializable
			{
				public LimitType type;
				public int group;
				public int value;

				public void Write(IStream os)
				{
					os.WriteInt32(1); os.WriteInt32((int)type);
					os.WriteInt32(2); os.WriteInt32(group);
					os.WriteInt32(3); os.WriteInt32(value);
					os.WriteInt32(0);
				}

				public void Read(IStream os)
				{
					int iter;
					while ((iter = os.ReadInt32()) > 0)
					{
						switch (iter)
						{
							case 1: type = (LimitType)os.ReadInt32(); break;
							case 2: group = os.ReadInt32(); break;
							case 3: value = os.ReadInt32(); break;
						}
					}
				}
			}
			[PrimaryKey]
			public int id;
			public _cond[] conds;
			public string[] condDes;
			public _limit limit;
			public int renminbi;
			public string des;

			public void Write(IStream os)
			{
				os.WriteInt32(1); os.WriteInt32(id);
				// A null conds is written as a count of 0, so after a round trip it comes back as
				// an empty array.
				os.WriteInt32(2); if (conds!=null) {os.WriteInt32(conds.Length);
				for (int i = 0; i < conds.Length; i++) {conds[i].Write(os);}} else {os.WriteInt32(0);}
				// Each condDes element is written as a string right after the count, in array
				// order.
				os.WriteInt32(3); if (condDes!=null) {os.WriteInt32(condDes.Length);
				for (int i = 0; i < condDes.Length; i++) {os.WriteString(condDes[i]);}} else {os.WriteInt32(0);}
				// limit is optional and goes under tag 4 only when it is set.
				if (limit != null)
				{
					os.WriteInt32(4);
					limit.Write(os);
				}
				os.WriteInt32(5); os.WriteInt32(renminbi);
				os.WriteInt32(6); os.WriteString(des);
				os.WriteInt32(0);
			}

			public void Read(IStream os)
			{
				int iter;
				while ((iter = os.ReadInt32()) > 0)
				{
					switch (iter)
					{
						case 1: id = os.ReadInt32(); break;
						case 2:
							int count = os.ReadInt32();
							conds = new _cond[count];
							for (int i = 0; i < count; i++)
							{
								_cond val = new _cond();
								val.Read(os);
								conds[i] = val;
							}
							break;
						case 3:
							// condDes is rebuilt with exactly count3 elements, each read by
							// ReadString in the order it was written.
							int count3 = os.ReadInt32();
							condDes = new string[count3];
							for (int i = 0; i < count3; i++)
							{
								condDes[i] = os.ReadString();
							}
							break;
						case 4:
							// An existing limit instance is reused and filled in place.
							if (limit == null)
							{
								limit = new _limit();
							}
							limit.Read(os);
							break;
						case 5: renminbi = os.ReadInt32(); break;
						case 6: des = os.ReadString(); break;
					}
				}
			}
		}
	}
}
