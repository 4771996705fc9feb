/*
 * Keeps profile pictures for social-network users, both as PNG files and in memory. An index,
 * saved through the versioned Serializer, maps each user id to its file path, stored size and
 * receive time. Load reads or recreates the index and trims it to the configured maximum, oldest
 * first. RegisterImage writes a picture to disk and refreshes its time. FindImage refuses entries
 * older than the configured number of days, then serves the in-memory texture or reloads it from
 * the file. Index changes are only written when Save runs with infoChanged set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class SNSUserPictureData
{
	/// <summary>
	/// Dirty flag that gates Save; every index change must set it, or the change is lost on
	/// restart.
	/// </summary>
	private bool infoChanged = false;
	private SaveData.SNS.SavePictureData pictureInfos = new SaveData.SNS.SavePictureData();
	private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	/// <summary>
	/// A prefix rather than a directory: user id "123" is stored as ".../UserImages/fb_123".
	/// </summary>
	private readonly string IMAGE_DIR = Application.persistentDataPath + "/UserImages/fb_";
	/// <summary>
	/// Stored in the index file; any other value read back discards the whole index.
	/// </summary>
	private readonly int INFO_VERSION = 2;

	public int imageWidth
	{
		get{
			return GameData.Instance.snsSetting.imageSize;
		}
	}

	public int imageHeight
	{
		get{
			return GameData.Instance.snsSetting.imageSize;
		}
	}


	public void Load()
	{
		Debug.Log("load sns user picture");

		UtilFunctions.CreateDirectoryIfNotBeing(IMAGE_DIR);

		var filePath = SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.SNSUserPictureData);
		UtilFunctions.CreateDirectoryIfNotBeing(filePath);

		// With no index file, an empty index is written straight away so that later loads find a
		// file with the current version.
		if(!File.Exists(filePath)){
			Debug.Log("SNSUserPictureData> no file.");
			infoChanged = true;
			Save();
			return;
		}

		var version = 0;
		pictureInfos = SaveData.Serializer.Deserialize<SaveData.SNS.SavePictureData>(filePath, out version);
		// A failed read also yields version 0, which lands here and resets the index.
		if(version != INFO_VERSION){
			pictureInfos.Clear();
			infoChanged = true;
			Save();
			Debug.LogWarning(string.Format("SNSUserPictureData> invalid version: {0}.. {1}", version, INFO_VERSION));
		}

		var beforeCount = pictureInfos.infos.Count;
		// Trimming only marks the index dirty; the smaller index reaches disk on the next Save
		// call.
		DeleteOldInfos();
		var currentCount = pictureInfos.infos.Count;
		Debug.Log(string.Format("sns user picture> delete count: {0}, current count: {1}", beforeCount - currentCount, currentCount));
	}

	
	public void Save()
	{
		if(!infoChanged) return;
		infoChanged = false;
		Debug.Log(string.Format("SNSUserPictureData> save.. count {0}", pictureInfos.infos.Count));

		SaveData.Serializer.Serialze(pictureInfos, SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.SNSUserPictureData), INFO_VERSION);
	}

	public void Clear()
	{
		infoChanged = true;

		// Deletes the picture file of each entry before forgetting the entries.
		foreach(var v in pictureInfos.infos)
			File.Delete(v.Value.filePath);

		pictureInfos.infos.Clear();
		textures.Clear();

		Save();
	}


	public void RegisterImage(string id, Texture2D texture)
	{
		var pictureInfo = default(SaveData.SNS.UserPictureInfo);
		// An existing entry keeps its first stored width and height; only its path may be moved
		// under IMAGE_DIR.
		if(pictureInfos.infos.ContainsKey(id)){
			pictureInfo = pictureInfos.infos[id];

			if(!pictureInfo.filePath.Contains(IMAGE_DIR))
				pictureInfo.filePath = IMAGE_DIR + id;
		}
		else{
			pictureInfo = new SaveData.SNS.UserPictureInfo();
			pictureInfo.id = id;
			pictureInfo.filePath = IMAGE_DIR + id;
			pictureInfo.width = texture.width;
			pictureInfo.height = texture.height;
			pictureInfos.infos.Add(id, pictureInfo);
			infoChanged = true;
		}

		if(textures.ContainsKey(id)){
			textures[id] = texture;
		}
		else{
			textures.Add(id, texture);
			infoChanged = true;
		}

		// UserPictureInfo is a class, so this also updates the entry held in the index and
		// restarts its expiry age.
		pictureInfo.recvTime = DateTime.Now;

		try{
			// The old file is removed first and File.Create then writes the new PNG; failures of
			// either step are only logged.
			if(File.Exists(pictureInfo.filePath)){
				File.Delete(pictureInfo.filePath);
			}
		}
		catch(System.Exception ex){
			Debug.LogWarning(string.Format("SNSUserPictureData> fail to delete picture file: {0}\n{1}", pictureInfo.filePath, ex.ToString()));
		}


		var bytes = texture.EncodeToPNG();

		try{
			using (FileStream fs = File.Create(pictureInfo.filePath))
			{
				fs.Write(bytes, 0, bytes.Length);
				fs.Flush();
			}
		}
		catch(System.Exception ex){
			Debug.LogWarning(string.Format("SNSUserPictureData> fail to save picture to file: {0}\n{1}", pictureInfo.filePath, ex.ToString()));
		}

		if(!File.Exists(pictureInfo.filePath))
			Debug.LogWarning("fail to save image: " + pictureInfo.filePath);

		Debug.Log(string.Format("register image: {0} to {1}", id, pictureInfo.filePath));
	}

	public Texture2D FindImage(string id)
	{
		if(!pictureInfos.infos.ContainsKey(id)) return null;

		var pictureInfo = pictureInfos.infos[id];

		// Age check example: with a setting of 3 days the limit is 259200 s, so a picture received
		// 260000 s ago returns null even if it is cached.
		var timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - pictureInfo.recvTime.Ticks);
		if(timeSpan.TotalSeconds >= GameData.Instance.snsSetting.imageRefreshTime_feedIgnoreTime_Day * 24 * 60 * 60){
			Debug.Log(string.Format("find image return null... time: {0}", timeSpan.TotalSeconds));
			return null;
		}

		// A cached texture is served before disk is touched.
		if(textures.ContainsKey(id) && textures[id] != null) return textures[id];

		Texture2D texture = null;
		if(File.Exists(pictureInfo.filePath)){
			try{
				using(var f = File.OpenRead(pictureInfo.filePath))
				{
					var bytes = new byte[f.Length];
					f.Read(bytes, 0, (int)f.Length);
					
					// Created with the stored size before the PNG bytes are loaded into it; only a
					// successful load updates the cache.
					texture = new Texture2D(pictureInfo.width, pictureInfo.height);
					if(texture.LoadImage(bytes))
					{
						if(textures.ContainsKey(id)){
							textures[id] = texture;
						}
						else{
							textures.Add(id, texture);
						}
					}
				}


			}
			catch(System.Exception ex){
				Debug.LogWarning("SNSUserPictureData> fail to load picture file: " + ex.ToString());
			}
		}

		// With no file or a read error, any stale cache entry for the id is dropped.
		if(texture == null){
			Debug.Log("fail to load texture: " + pictureInfo.filePath);
			if(textures.ContainsKey(id)){
				textures.Remove(id);
			}
		}

		return texture;
	}

	
	private void DeleteOldInfos()
	{
		var maxImageCount = GameData.Instance.snsSetting.maxImageCount;

		// Example: a maximum of 100 with 130 entries sorts all of them by receive time and removes
		// the 30 oldest, deleting each file and its index entry.
		if(pictureInfos.infos.Count <= maxImageCount)
			return;

		var sortedList = new SaveData.SNS.UserPictureInfo[pictureInfos.infos.Values.Count];
		pictureInfos.infos.Values.CopyTo(sortedList, 0);
		Array.Sort<SaveData.SNS.UserPictureInfo>(sortedList, (a, b)=>{
			return a.recvTime.CompareTo(b.recvTime);
		});

		var removeCount = pictureInfos.infos.Count - maxImageCount;
		for(var i=0; i<removeCount; ++i)
		{
			var v = sortedList[i];
			File.Delete(v.filePath);
			pictureInfos.infos.Remove(v.id);
		}

		infoChanged = true;
	}
}
