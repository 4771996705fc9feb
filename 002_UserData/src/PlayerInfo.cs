/*
 * Player profile and inventory: three identity strings, heart counts with a creation time, two
 * currencies, two reminder flags, and maps of skill levels and item counts. Read expects a fixed
 * binary layout after the version int. It reads three length-prefixed strings, then the scalar
 * fields in declaration order, then each map as an int32 count followed by key and value int32
 * pairs, then fv. Reset restores empty defaults with both reminders on.
 */
using System;
using System.Collections.Generic;
using SaveData;
using System.IO;

namespace UserData
{
	public class PlayerInfo : SaveDataInterface
	{
		public const string fileName = "PI.bin";
		public const int version = 2;
		
		public string				id;
		public string				name;
		public string				myWords;
		public int					maxHeartCount;
		public int 					heartCount;
		public long					heartCreatedTime;
		public int					gold;
		public int					diamond;
		public Dictionary<int, int>	skillUpgradeInfo = new Dictionary<int, int>(); // skillId, level
		public Dictionary<int, int>	gameItemInfo = new Dictionary<int, int>(); // itemId, count
		public bool					remindOnFullOfHeart;
		public bool					remindOnUnblockLevelDelayTime;
		
		public int					fv;
		
		public PlayerInfo()
		{}
		
		public void Reset()
		{
			this.id = "";
			this.name = "";
			this.myWords = "";
			this.maxHeartCount = 0;
			this.heartCount = 0;
			this.heartCreatedTime = 0;
			this.gold = 0;
			this.diamond = 0;
			this.remindOnFullOfHeart = true;
			this.remindOnUnblockLevelDelayTime = true;
			this.skillUpgradeInfo.Clear();
			this.gameItemInfo.Clear();
            // A new random fv is drawn on every Reset, seeded from the truncated tick count.
            this.fv = new Random((int)DateTime.Now.Ticks).Next();
		}
		
		public void Read(BinaryReader br)
		{
			// BinaryReader.ReadString reads a 7-bit encoded length prefix and then the characters,
			// UTF-8 by default.
			this.id = br.ReadString();
			this.name = br.ReadString();
			this.myWords = br.ReadString();
			this.maxHeartCount = br.ReadInt32();
			this.heartCount = br.ReadInt32();
			this.heartCreatedTime = br.ReadInt64();
			this.gold = br.ReadInt32();
			this.diamond = br.ReadInt32();
			this.remindOnFullOfHeart = br.ReadBoolean();
			this.remindOnUnblockLevelDelayTime = br.ReadBoolean();
			
			int count = br.ReadInt32();
			// Entries are added without clearing the map first, and a key repeated in the stream
			// makes Dictionary.Add throw.
			for(int i=0; i<count; ++i)
			{
				int id = br.ReadInt32();
				int level = br.ReadInt32();
				this.skillUpgradeInfo.Add(id, level);
			}
			
			count = br.ReadInt32();
			for(int i=0; i<count; ++i)
			{
				int id = br.ReadInt32();
				int itemCount = br.ReadInt32();
				this.gameItemInfo.Add(id, itemCount);
			}
			this.fv = br.ReadInt32();
		}
	}
}
