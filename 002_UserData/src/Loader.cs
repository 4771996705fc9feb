/*
 * Static helpers that check for, delete and load the two save files in a given directory. Each
 * load returns null when its file is absent. When PrevVersionLoader recognises the legacy text
 * format, the load uses the V1 text parser. Otherwise it reads a leading int32 version and calls
 * the type's own Read on a match, or PrevVersionLoader's binary reader on a mismatch.
 */
using System;
using System.IO;

namespace UserData
{
    public class Loader
    {
        public static bool HasPlayerInfoFile(string dir)
        {
            string filePath = Path.Combine(dir, PlayerInfo.fileName);
            return File.Exists(filePath);
        }
        public static bool HasGamePlayInfoFile(string dir)
        {
            string filePath = Path.Combine(dir, GamePlayedData.fileName);
            return File.Exists(filePath);
        }
        public static void DeletePlayerInfoFile(string dir)
        {
            string filePath = Path.Combine(dir, PlayerInfo.fileName);
            // File.Delete does not throw when the file is absent, but does when the directory is
            // missing.
            File.Delete(filePath);
        }
        public static void DeleteGamePlayInfoFile(string dir)
        {
            string filePath = Path.Combine(dir, GamePlayedData.fileName);
            File.Delete(filePath);
        }

        public static PlayerInfo LoadPlayerInfo(string dir)
        {
            PlayerInfo info = new PlayerInfo();
			String filePath = Path.Combine(dir, PlayerInfo.fileName);
			
			if(File.Exists(filePath) == false) 
				return null;
			
			// IsFirstTextFile also returns true for an empty file, so an empty file goes down the
			// text path.
			if(PrevVersionLoader.IsFirstTextFile(filePath))
			{
				PrevVersionLoader.Load_PlayerInfo_V1(filePath, ref info);
	            return info;
			}
			
			// 버전을 확인해서 로드하기. 설치시에 다른 버전의 파일이 남아있을 수 있다...
			using(FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
			{
				BinaryReader br = new BinaryReader(fs);
				int version = br.ReadInt32();
				bool isMatchVersion = (version == PlayerInfo.version);
				
				if(isMatchVersion){
					info.Read(br);
				}else{
					// The stream is positioned just after the version int when handed over.
					PrevVersionLoader.Read_PlayerInfo(br, ref info);
				}
				
				br.Close();
			}
			return info;
        }
		
		public static GamePlayedData LoadGamePlayInfo(string dir)
        {
            GamePlayedData info = new GamePlayedData();
			String filePath = Path.Combine(dir, GamePlayedData.fileName);
			
			if(File.Exists(filePath) == false)
			{
				info.Reset();
				return null;
			}
			
			if(PrevVersionLoader.IsFirstTextFile(filePath))
			{
				PrevVersionLoader.Load_GamePlayInfo_V1(filePath, ref info);
	            return info;
			}
			
			using(FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
			{
				BinaryReader br = new BinaryReader(fs);
				// A file shorter than four bytes makes ReadInt32 throw EndOfStreamException.
				int version = br.ReadInt32();
				bool isMatchVersion = (version == GamePlayedData.version);
				
				if(isMatchVersion){
					info.Read(br);
				}else{
					PrevVersionLoader.Read_GamePlayInfo(br, ref info);
				}
				
				br.Close();
			}
			return info;
        }
    }
}
