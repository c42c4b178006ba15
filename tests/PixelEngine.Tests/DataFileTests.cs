/*
 * Checks DataFileSerializer's binary record layout. Only properties marked with DataFileElement
 * are written, in Order sequence rather than declaration sequence, with strings cut to FieldLength
 * and integers little-endian. One test writes two records through a game save file and reads them
 * back in turn; the other writes to a path and inspects the raw bytes. Both delete their file in
 * finally, so a failed assertion leaves no file behind.
 */
using System.IO;
using PixelEngine;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class DataFileTests : SaveFolderTest
    {
        /// <summary>
        /// The declaration order differs from the Order values, and the written bytes follow Order:
        /// Score, Stage, Name.
        /// </summary>
        public class LevelRecord
        {
            [DataFileElement(Order = 3, FieldLength = 6)]
            public string Name { get; set; }

            [DataFileElement(Order = 1)]
            public int Score { get; set; }

            [DataFileElement(Order = 2)]
            public ushort Stage { get; set; }

            [DataFileElement(Order = 4)]
            public float Speed { get; set; }

            public int Lives { get; set; }
        }

        [Fact]
        public void GameWritesRecordsToASaveFileAndReadsThemBack()
        {
            var game = new PixGame2D(320, 180);
            GameRunner.Start(game);
            var serializer = new DataFileSerializer();
            try
            {
                using (var writer = new BinaryWriter(game.OpenSaveFile("levels.dat", false, true)))
                {
                    // -70000 needs a full signed int and 65000 lies above the short range, so both
                    // field widths are exercised. Both names are exactly six characters.
                    serializer.Serialize(new LevelRecord { Name = "Forest", Score = -70000, Stage = 65000 }, writer);
                    serializer.Serialize(new LevelRecord { Name = "Castle", Score = 12, Stage = 2 }, writer);
                }

                using (var reader = new BinaryReader(game.OpenSaveFile("levels.dat", true, false)))
                {
                    // Records lie back to back with no separator, so each call must consume
                    // exactly one record's bytes for the second read to line up and the stream to
                    // end at the last byte.
                    var first = (LevelRecord)serializer.Deserialize(typeof(LevelRecord), reader);
                    var second = (LevelRecord)serializer.Deserialize(typeof(LevelRecord), reader);
                    Assert.Equal(("Forest", -70000, (ushort)65000), (first.Name, first.Score, first.Stage));
                    Assert.Equal(("Castle", 12, (ushort)2), (second.Name, second.Score, second.Stage));
                    Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
                }
            }
            finally
            {
                game.DeleteSaveFile("levels.dat");
            }
        }

        [Fact]
        public void RecordFileHoldsFieldsInAttributeOrderWithFixedLengthText()
        {
            string path = Path.Combine(Application.persistentDataPath, "record.dat");
            var serializer = new DataFileSerializer();
            try
            {
                serializer.Serialize(new LevelRecord { Name = "Dungeon", Score = 0x01020304, Stage = 0x0506, Speed = 3, Lives = 2 }, path);

                // Score, Stage, then six chars of Name; the float and the property with no
                // attribute are neither written nor read.
                Assert.Equal(new byte[] { 4, 3, 2, 1, 6, 5, (byte)'D', (byte)'u', (byte)'n', (byte)'g', (byte)'e', (byte)'o' }, File.ReadAllBytes(path));
                var back = (LevelRecord)serializer.Deserialize(typeof(LevelRecord), path);
                // Reading back gives the name cut to six characters, while Speed and Lives keep
                // their defaults.
                Assert.Equal(("Dungeo", 0x01020304, (ushort)0x0506, 0f, 0), (back.Name, back.Score, back.Stage, back.Speed, back.Lives));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
