/*
 * Checks the ways a game stores data: settings in PlayerPrefs, raw save files, serialized save
 * data, and a key/value save state written to a text file. Each test gets a freshly started game
 * from the constructor. Files land in the folder from the SaveFolderTest base, and the asserts
 * read them there directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class SaveDataTests : SaveFolderTest
    {
        readonly PixGame2D game = new PixGame2D(320, 180);

        public SaveDataTests()
        {
            GameRunner.Start(game);
        }

        [Fact]
        public void GameKeepsItsSettingsInPlayerPrefs()
        {
            var prefs = new UnityPixSaveState();
            prefs.SetBool("music", true);
            prefs.SetFloat("volume", 0.25f);
            prefs.Save();

            // A bool is kept as the int 1, so GetInt reads it back.
            Assert.True(prefs.GetBool("music") && prefs.GetInt("music") == 1);
            prefs.DeleteKey("music");
            prefs.DeleteKey("volume");
            Assert.False(prefs.HasKey("music"));
        }

        [Fact]
        public void SaveFilesOpenToReadToReplaceOrToUpdate()
        {
            Assert.False(game.SaveFileExists("slot"));
            // Opening a missing file for reading throws rather than creating it.
            Assert.Throws<FileNotFoundException>(() => game.OpenSaveFile("slot", true, false));

            Write(game.OpenSaveFile("slot", false, false), "abcdef");
            // Without the truncate flag the file is written in place: "XY" overwrites the first
            // two characters of "abcdef" and the rest remain.
            Write(game.OpenSaveFile("slot", false, false), "XY");
            Assert.Equal("XYcdef", File.ReadAllText(Path.Combine(folder, "slot")));
            // With the truncate flag the old content goes, leaving only "1".
            Write(game.OpenSaveFile("slot", false, true), "1");
            using (Stream stream = game.OpenSaveFile("slot", true, false))
            {
                Assert.False(stream.CanWrite);
                Assert.Equal("1", new StreamReader(stream).ReadToEnd());
            }

            game.DeleteSaveFile("slot");
            Assert.False(game.SaveFileExists("slot"));

            game.WriteSaveData("scores.xml", new List<int> { 1, 2, 3, 4, 5, 6, 7 });
            EAppStore savedStore = AppStore.StoreType;
            try
            {
                // WiiU writes through memory in one go, the same file.
                AppStore.StoreType = EAppStore.WiiU;
                game.WriteSaveData("wiiu.xml", new List<int> { 9 });
            }
            finally
            {
                AppStore.StoreType = savedStore;
            }
            // Reading back gives just the one item, so rewriting over the seven-item file replaces
            // all of it.
            game.WriteSaveData("scores.xml", new List<int> { 9 });
            Assert.Equal(new List<int> { 9 }, game.ReadSaveData("scores.xml", typeof(List<int>)));
            // The store type set above and the usual path write the same bytes for the same
            // one-item list.
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "scores.xml")), File.ReadAllBytes(Path.Combine(folder, "wiiu.xml")));
        }

        [Fact]
        public void SaveStateFileKeepsEachTypeUnderAnyCultureAndLoadsWhatItCan()
        {
            var state = new StoragePixSaveState { SavePrefix = "slot1" };
            state.SetInt("lives", 3);
            state.SetFloat("speed", 1.5f);
            state.SetString("name", "Ada");
            state.SetBool("hard", false);
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Saving under a comma-decimal culture still writes the float with a dot, so the
                // line checked below holds under any culture.
                state.Save();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            state.SetInt("unsaved", 1);
            // Load replaces the held keys with the file's, so the key set after saving is gone.
            state.Load();

            // Each entry is a line holding a type letter and the key, followed by a line holding
            // the value. The file is named with the prefix followed by "PlayerPrefs".
            Assert.Contains("Fspeed\n1.5\n", File.ReadAllText(Path.Combine(folder, "slot1PlayerPrefs")).Replace("\r", ""));
            Assert.Equal(3, state.GetInt("lives"));
            Assert.Equal(1.5f, state.GetFloat("speed"));
            Assert.Equal("Ada", state.GetString("name"));
            Assert.False(state.GetBool("hard"));
            Assert.False(state.HasKey("unsaved"));
            state.DeleteAll();
            string name = "none";
            Assert.False(state.TryGetString("name", ref name));
            // A failed TryGetString leaves the ref value as it was.
            Assert.Equal("none", name);

            // Load skips a key of unknown type and gives up quietly at a bad number.
            File.WriteAllText(Path.Combine(folder, "slot1PlayerPrefs"), "Xodd\nvalue\nIgood\n7\nIbad\nseven\nSlater\nx\n");
            state.Load();
            Assert.Equal(7, state.GetInt("good"));
            // Loading stops at the bad number, so the valid string entry after it is never read.
            Assert.False(state.HasKey("odd") || state.HasKey("bad") || state.HasKey("later"));
        }

        /// <summary>
        /// Disposing the writer also disposes the stream, which closes the file before the next
        /// open of the same name.
        /// </summary>
        static void Write(Stream stream, string text)
        {
            using (var writer = new StreamWriter(stream))
                writer.Write(text);
        }
    }
}
