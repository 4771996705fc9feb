/*
 * Holds the shared price-type enum and a parser that maps a name to it.
 */
using UnityEngine;

public class ConstTable {
	public enum PriceType{
		Gold,
		Diamond,
		Cash,
	}

	public ConstTable ()
	{
	}
	
	/// <summary>
	/// Compares the name against every enum name, ignoring case, so "DIAMOND" gives Diamond. An
	/// unknown name logs an error and falls back to Gold.
	/// </summary>
	public static PriceType ParsePriceType(string priceTypeName){
		System.Array priceTypes = System.Enum.GetValues(typeof(PriceType));
		foreach(object pType in priceTypes){
			if(pType.ToString().ToLower() == priceTypeName.ToLower()){
				return (PriceType)pType;
			}
		}
		
		Debug.LogError(string.Format("ConstTable.ParsePriceType> invalid price type name: {0})", priceTypeName));
		return PriceType.Gold;	
	}
}
