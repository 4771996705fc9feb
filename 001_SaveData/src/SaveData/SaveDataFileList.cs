/*
 * Maps each save-data kind to a fixed file name under Unity's persistent data path. The map is
 * built on the first FilePath call and reused after that. Every FileType member has a name, so
 * each lookup returns a full path. For example, SNSUserPictureData gives persistentDataPath +
 * "/SUPD_.info".
 */
using System.Collections.Generic;

namespace SaveData
{
	public class SaveDataFileList
	{
		public enum FileType
		{
			PlayerData,
			GamePlayData,

			GameServerDataChecker,
			GameServerFriend,
			FriendLevelScore,
			WorldPlayerLevelScore,

			SNSFriendData,
			SNSUserPictureData
		}

		/// <summary>
		/// Created lazily inside FilePath; the public constructor alone leaves the map empty,
		/// because only Init fills it.
		/// </summary>
		private static SaveDataFileList Instance = null;
		
		private Dictionary<FileType, string>	dataFilePaths = new Dictionary<FileType, string>();
		
		public SaveDataFileList()
		{
		}
		
		private void Init()
		{
			dataFilePaths.Add(FileType.PlayerData, "PI_.info");
			dataFilePaths.Add(FileType.GamePlayData, "GPD_.info");

			dataFilePaths.Add(FileType.GameServerDataChecker, "GSDC_.info");
			dataFilePaths.Add(FileType.GameServerFriend, "GSFI_.info");
			dataFilePaths.Add(FileType.FriendLevelScore, "LSOF_.info");
			dataFilePaths.Add(FileType.WorldPlayerLevelScore, "LSOW_.info");

			dataFilePaths.Add(FileType.SNSFriendData, "SFD_.info");
			dataFilePaths.Add(FileType.SNSUserPictureData, "SUPD_.info");
		}

		public static string FilePath(FileType fileType)
		{
			if(Instance == null)
			{
				Instance = new SaveDataFileList();
				Instance.Init();
			}

			var fileName = string.Empty;
			// For a type without an entry, TryGetValue leaves fileName null, and that null passes
			// through CheckFilePath unchanged.
			Instance.dataFilePaths.TryGetValue(fileType, out fileName);
			
			if(!string.IsNullOrEmpty(fileName))
				return UnityEngine.Application.persistentDataPath + "/" + fileName;
			
			return Serializer.CheckFilePath(fileName);
		}
	}
}
