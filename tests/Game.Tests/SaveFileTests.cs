/*
 * Feeds hand-written text and binary profile files, plus a binary play-record file, to
 * UserData.Loader and checks the fields it reads. It also round-trips a profile through
 * SaveData.Serializer and reads back a file cut to half its length. Each test instance makes its
 * own temporary folder in the constructor and deletes it recursively in Dispose, which xUnit calls
 * after each test.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	// J07 (files): old profiles load through UserData.Loader; SaveData.Serializer round-trips and survives a bad file.
	public class SaveFileTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		public SaveFileTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		string PiPath
		{
			get { return Path.Combine(dir, UserData.PlayerInfo.fileName); }
		}

		[Fact]
		public void OldTextProfileLoads()
		{
			// Text form, one value per line. Name is third, hearts sixth, gold eighth and diamonds
			// ninth. "1","2","4" reads as one skill entry (key 2 → 4), "1","9","6" as one item
			// entry (key 9 → 6), and 42 as fv.
			File.WriteAllLines(PiPath, new[] { "p1", "user1", "Kim", "hello", "5", "3", "123456", "250", "7", "true", "false",
				"1", "2", "4", "1", "9", "6", "42" });

			UserData.PlayerInfo info = UserData.Loader.LoadPlayerInfo(dir);

			Assert.Equal("Kim", info.name);
			Assert.Equal(3, info.heartCount);
			Assert.Equal(250, info.gold);
			Assert.Equal(7, info.diamond);
			Assert.True(info.remindOnFullOfHeart);
			Assert.False(info.remindOnUnblockLevelDelayTime);
			Assert.Equal(4, info.skillUpgradeInfo[2]);
			Assert.Equal(6, info.gameItemInfo[9]);
			Assert.Equal(42, info.fv);
		}

		[Fact]
		public void OldBinaryProfileLoads()
		{
			// Binary form, starting with the current version. After the booleans come 1,3,2, one
			// skill entry (key 3 → 2), then 0 for an empty item map, then 77 for fv.
			using(BinaryWriter bw = new BinaryWriter(File.Create(PiPath))) {
				bw.Write(UserData.PlayerInfo.version);
				bw.Write("user2");
				bw.Write("Lee");
				bw.Write("hi");
				bw.Write(5);
				bw.Write(2);
				bw.Write(99L);
				bw.Write(1000);
				bw.Write(12);
				bw.Write(false);
				bw.Write(true);
				bw.Write(1);
				bw.Write(3);
				bw.Write(2);
				bw.Write(0);
				bw.Write(77);
			}

			UserData.PlayerInfo info = UserData.Loader.LoadPlayerInfo(dir);

			Assert.Equal("Lee", info.name);
			Assert.Equal(2, info.heartCount);
			Assert.Equal(99L, info.heartCreatedTime);
			Assert.Equal(1000, info.gold);
			Assert.Equal(2, info.skillUpgradeInfo[3]);
			Assert.Empty(info.gameItemInfo);
			Assert.Equal(77, info.fv);
		}

		[Fact]
		public void TwoRecordsOfALevelKeepTheBestScoreAndTheHighestClearedMode()
		{
			using(BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(dir, UserData.GamePlayedData.fileName)))) {
				// Version, nine zero ints, then a record count of 2. Each record holds four ints,
				// six zero ints, a long and two more ints, and a trailing 5 closes the file.
				bw.Write(UserData.GamePlayedData.version);
				for(int i = 0; i < 9; i++)
					bw.Write(0);
				bw.Write(2);
				// level 3, sub 0: mode 2 with 100 points, then mode 0 with 500
				foreach(int[] record in new[] { new[] { 3, 0, 2, 100 }, new[] { 3, 0, 0, 500 } }) {
					foreach(int value in record)
						bw.Write(value);
					for(int i = 0; i < 6; i++)
						bw.Write(0);
					bw.Write(0L);
					bw.Write(0);
					bw.Write(0);
				}
				bw.Write(5);
			}

			// Both records are looked up under key 300. The merge keeps 500, the larger score, and
			// mode 2, the higher mode, even though the later record has mode 0.
			UserData.LevelPlayedData level = UserData.Loader.LoadGamePlayInfo(dir).levelPlayedData[300];

			Assert.Equal(500, level.bestScore);
			Assert.Equal(2, level.clearedGameModeType);
		}

		[Fact]
		public void MissingProfileIsNull()
		{
			// An empty folder gives null, not a default profile.
			Assert.Null(UserData.Loader.LoadPlayerInfo(dir));
		}

		[Fact]
		public void SerializerRoundTripsAndSurvivesTruncation()
		{
			UserData.PlayerInfo info = new UserData.PlayerInfo();
			info.Reset();
			info.name = "Park";
			info.gold = 321;
			info.skillUpgradeInfo.Add(1, 5);
			string path = Path.Combine(dir, "PI_.info");

			// The version is passed in separately and comes back through the out parameter.
			SaveData.Serializer.Serialze(info, path, 3);
			int version;
			UserData.PlayerInfo read = SaveData.Serializer.Deserialize<UserData.PlayerInfo>(path, out version);

			Assert.Equal(3, version);
			Assert.Equal("Park", read.name);
			Assert.Equal(321, read.gold);
			Assert.Equal(5, read.skillUpgradeInfo[1]);
			Assert.Equal(info.fv, read.fv);

			// Halving the file still leaves version 3 readable. The fields come back at defaults,
			// a null name and 0 gold, instead of throwing.
			byte[] bytes = File.ReadAllBytes(path);
			Array.Resize(ref bytes, bytes.Length / 2);
			File.WriteAllBytes(path, bytes);
			UserData.PlayerInfo broken = SaveData.Serializer.Deserialize<UserData.PlayerInfo>(path, out version);

			Assert.Equal(3, version);
			Assert.Null(broken.name);
			Assert.Equal(0, broken.gold);
		}
	}
}
