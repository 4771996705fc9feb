/*
 * Reads and writes save files in one layout: a 4-byte integer version written by BinaryWriter,
 * then the object as BSON through Json.NET. Serialze builds the whole file in memory before
 * writing it. Deserialize never throws for a missing or unreadable file; it falls back to a
 * freshly constructed T and reports the version it managed to read.
 */
using System;
using System.IO;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json;

namespace SaveData
{
	public class Serializer
	{
		public static string CheckFilePath(string filePath)
		{
			return filePath;
		}
	
		public static void Serialze(object obj, string filePath, int version)
		{
			var serializeData = new byte[0];
			using(var mem = new MemoryStream()){
				using(var bw = new BinaryWriter(mem)){
					bw.Write(version);
					// The BSON writer shares the memory stream and starts right after the version
					// bytes; disposing it ends the document before the bytes are copied out.
					using(BsonWriter writer = new BsonWriter(mem)){
						var serializer = new JsonSerializer();
						serializer.Serialize(writer, obj);
					}
					
					serializeData = mem.ToArray();
					// FileMode.Create replaces any existing file completely.
					using(FileStream fs = new FileStream(filePath, FileMode.Create))
					{
						fs.Write(serializeData, 0, serializeData.Length);
						fs.Flush();
					}
				}
			}			
		}
		
		public static T Deserialize<T>(string filePath, out int version) where T : SaveDataInterface, new()
		{
			var type = typeof(T);
			// New T is the fallback for every early return below.
			var obj = type.IsValueType ? default(T) : new T();
			
			version = 0;
			
			if(!File.Exists(filePath))
				return obj;
			
			using(var fs = new FileStream(filePath, FileMode.Open))
			using(var br = new BinaryReader(fs))
			using(var reader = new BsonReader(fs)){
				try{
					version = br.ReadInt32();
				}
				catch(Exception ex){
					UnityEngine.Debug.LogWarning("fail to read version: " + ex.ToString());
					return obj;
				}

				try{
					var serializer = new JsonSerializer();
					obj = serializer.Deserialize<T>(reader);
				}
				catch(Exception ex){
					UnityEngine.Debug.LogWarning("fail to deserialize: " + ex.ToString());
					// The version read above is still returned here, so callers can't tell a
					// corrupt body from success by version alone.
					return obj;
				}
			}
			return obj;
		}
	}
}
