/*
 * Loads the shop item table and groups its items by item type. Load reads one tab-separated
 * resource and skips the first line, blank lines and lines starting with '#'. It parses every
 * other row into an ItemInfo and appends it to the list for its type, creating that list on first
 * use. FindItemInfos returns that list, or null for a type with no rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemData
{
	public enum ItemType
	{
		Heart,
		Gold,
		Diamond,
	}

	public class ItemInfo
	{
		public ItemInfo(){}
		// properties
		public ItemType itemType { get; private set; }
		public string spriteName { get; private set; }
		public int itemCount { get; private set; }
		public ConstTable.PriceType priceType { get; private set; }
		public float price { get; private set; }
		public string stringId_Title { get; private set; }
		public string stringId_Desc { get; private set; }
		public string productId { get; private set; }

		// methods
		public bool Parse( string[] stuffs )
		{
			try
			{
				int parseIndex = 0;
				// Column order: sprite name, item type, count, price type, price, title ID,
				// description ID, product ID; a row with fewer than eight columns throws, and
				// Parse returns false.
				this.spriteName		= stuffs[ parseIndex ++ ];
				this.itemType		= ParseItemType( stuffs[ parseIndex ++ ] );
				this.itemCount		= int.Parse( stuffs[ parseIndex ++ ] );
				this.priceType		= ConstTable.ParsePriceType( stuffs[ parseIndex ++ ] );
				this.price			= float.Parse( stuffs[ parseIndex ++ ] );
				this.stringId_Title	= stuffs[ parseIndex ++ ];
				this.stringId_Desc	= stuffs[ parseIndex ++ ];
				this.productId		= stuffs[ parseIndex ++ ];
			}
			catch
			{
				Debug.LogWarning( "fail to parse shop-item info..." );
				return false;
			}
			return true;
		}
		private ItemType ParseItemType( string itemName )
		{
			Array itemAliases = Enum.GetValues( typeof( ItemType ) );
			foreach(var item in itemAliases)
			{
				// The match ignores case, so "gold" and "GOLD" both give ItemType.Gold; an unknown
				// name logs an error and falls back to Heart.
				if( item.ToString().ToLower() == itemName.ToLower() )
					return (ItemType) item;
			}
			Debug.LogError( string.Format( "ShopItemData> invalid item type: {0})", itemName ) );
			return ItemType.Heart;
		}
	}

	// constants

	private const string tebleFile = "CSV/shop";
	private Dictionary<ItemType, List<ItemInfo>> items;

	// methods
	public void Load()
	{
		this.items = new Dictionary<ItemType, List<ItemInfo>>();
		TextAsset tableAsset = Resources.Load( tebleFile ) as TextAsset;
		if( tableAsset == null )
		{
			Debug.LogWarning( string.Format( "fail to load shop-item file: {0}", tebleFile ) );
			return;
		}

		string[] splitedEndLine = tableAsset.ToString().Split( '\x0a', '\x0d' );
		string[] splitedTabChar;
		// Starts at 1, so the first line is taken as a header and never parsed.
		for( int lineCount = 1; lineCount < splitedEndLine.Length; lineCount ++ )
		{
			string line = splitedEndLine[ lineCount ];
			if( line.Length == 0 )
				continue;
			if( line[ 0 ] == '#' )
				continue;

			splitedTabChar = line.Split( '\x9' );
				// 사이에 문자가 없으면 index 하나 추가됨. 마지막에 문자가 있으면 index 하나 추가됨.
			if( splitedTabChar.Length == 0 )
				continue;
			// A row whose first column, the sprite name, is empty is skipped.
			if( string.IsNullOrEmpty( splitedTabChar[ 0 ] ) )
				continue;

			ItemInfo info = new ItemInfo();
			if( !info.Parse( splitedTabChar ) )
			{
				info = null;
				Debug.LogWarning( string.Format( "fail to parse shop-item... line: {0}", (lineCount+1).ToString() ) );
				continue;
			}

			if( !this.items.ContainsKey( info.itemType ) )
				this.items.Add( info.itemType, new List<ItemInfo>() );
			this.items[ info.itemType ].Add( info );
		}

		// Counts dictionary keys, so this is the number of item types present, not the number of
		// items.
		Debug.Log( string.Format( "ShopItem count: {0}", this.items.Count ) );
	}
	public List<ItemInfo> FindItemInfos( ItemType itemType )
	{
		if( !this.items.ContainsKey( itemType ) )
			return null;
		return this.items[ itemType ];
	}
}
