/*
 * Runs game asset loading against a temporary copy of Resources extended with a font, a music
 * track, two manifest files and a text file. WithResources points Resources.RootPath at that copy,
 * starts a game and passes it to the test. Afterwards it restores the path and deletes the copy in
 * a finally block, even when the test fails. The tests then load each asset kind by name or by
 * path and check sizes, durations, shared instances and textures, and where a manifest sprite is
 * drawn.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class AssetTests
    {
        /// <summary>
        /// The manifest trims the logo to a used 20x10 and describes a sheet holding one 3x4
        /// sprite, Corner, at (2, 1), with readable images required.
        /// </summary>
        const string Manifest =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ImageManifest>" +
            "<Entries><ImageManifestEntry><ImageName>BrarafenSoftware</ImageName><UsedWidth>20</UsedWidth><UsedHeight>10</UsedHeight></ImageManifestEntry></Entries>" +
            "<SpriteSheets><ImageManifestSpriteSheet><SpriteSheetName>PopupOutlineNinePatch</SpriteSheetName><RequireReadableImages>true</RequireReadableImages>" +
            "<Sprites><ImageManifestSprite><ImageName>Corner</ImageName><XOffset>2</XOffset><YOffset>1</YOffset><Width>3</Width><Height>4</Height>" +
            "<SpriteWidth>3</SpriteWidth></ImageManifestSprite></Sprites></ImageManifestSpriteSheet></SpriteSheets></ImageManifest>";

        /// <summary>
        /// Runs test on a started game whose Resources are a copy of the project's with a font
        /// (the logo image), a song, a manifest (as .xml and .bytes) and a text file added.
        /// </summary>
        static void WithResources(Action<PixGame2D, UnityHost> test)
        {
            string resources = Resources.RootPath;
            // A fresh Guid gives each call its own directory, so a copy is never shared.
            string root = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
                Copy(file, Path.Combine(root, Path.GetRelativePath(resources, file)));
            // The logo image also serves as the Tiny font, and the Static sound as the Theme
            // music.
            Copy(Path.Combine(root, "Textures", "BrarafenSoftware.png"), Path.Combine(root, "Fonts", "Tiny.png"));
            Copy(Path.Combine(root, "Audio", "Static.wav"), Path.Combine(root, "Music", "Theme.wav"));
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            File.WriteAllText(Path.Combine(root, "Data", "Images.xml"), Manifest);
            // The same manifest is stored again under .bytes so that the byte-reading path can be
            // tested.
            File.WriteAllText(Path.Combine(root, "Data", "Sprites.bytes"), Manifest);
            Directory.CreateDirectory(Path.Combine(root, "Text"));
            File.WriteAllText(Path.Combine(root, "Text", "Credits.txt"), "Credits\nThanks");
            // The root is switched before the game is built, so every load resolves inside the
            // copy.
            Resources.RootPath = root;
            try
            {
                var game = new PixGame2D(320, 180);
                test(game, GameRunner.Start(game));
            }
            finally
            {
                // Restoring the static root keeps later tests reading the real resources, and the
                // copy is deleted recursively.
                Resources.RootPath = resources;
                Directory.Delete(root, true);
            }
        }

        static void Copy(string from, string to)
        {
            // File.Copy needs the target directory to exist, and CreateDirectory does nothing when
            // it is already there.
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(from, to);
        }

        [Fact]
        public void GameLoadsImagesSoundsMusicFontsTextAndManifestsByName()
        {
            WithResources((game, host) =>
            {
                PixImage logo = game.AddImage("BrarafenSoftware");
                Assert.Equal((24, 12), (logo.Width, logo.Height));
                Assert.Same(logo, game.GetImage("BrarafenSoftware"));
                Assert.Equal(TimeSpan.FromSeconds(0.1), game.AddSound("GlassBreak").SoundEffect.Duration);
                Assert.Equal(TimeSpan.FromSeconds(0.1), game.AddMusic("Theme").SoundEffect.Duration);
                Assert.True(game.PlayBackgroundMusic("Theme"));
                PixFont font = game.AddFont("Tiny");
                Assert.Same(font, game.GetFont("Tiny"));
                font.MeasureString(new StringBuilder("Hi"), out float width, out float height);
                Assert.Equal((24, 16f, 8f), (font.FontImage.Width, width, height));
                Assert.Equal("Credits\nThanks", game.ReadText("Text/Credits.txt"));

                var manifest = (ImageManifest)game.DeserializeXml("Data/Images.xml", typeof(ImageManifest));
                game.LoadImageManifest(manifest);
                PixImage entry = game.GetImage("BrarafenSoftware");
                // After the manifest loads, the same name reports the used 20x10, while
                // ActualWidth keeps the image's full 24.
                Assert.Equal((20, 10, 24), (entry.Width, entry.Height, entry.ActualWidth));
                PixImage sheet = game.GetImage("PopupOutlineNinePatch");
                PixImage corner = game.GetImage("Corner");
                // A manifest sprite is a region of its sheet's texture, not a separate texture.
                Assert.Same(sheet.Texture, corner.Texture);
                Assert.Equal((2, 1, 3, 4, 3), (corner.XOffset, corner.YOffset, corner.Width, corner.Height, corner.SpriteWidth));
                Assert.True(game.RequireReadableImages);
                // A second manifest under a prefix keeps its sprites apart.
                game.LoadImageManifest(manifest, "ui/");
                Assert.Same(game.GetImage("ui/PopupOutlineNinePatch").Texture, game.GetImage("ui/Corner").Texture);
                // Loading under the prefix leaves the unprefixed Corner in place.
                Assert.Same(corner, game.GetImage("Corner"));
                game.AddObject(new PixDrawable("Corner"));

                GameRunner.Frame(host);

                // Only the Corner drawable uses the sheet's texture, so exactly one mesh should
                // match.
                Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn, m => m.Texture == sheet.Texture);
                // The 3x4 sprite at (2, 1) of the 6x6 sheet, whose texture rows run bottom up.
                Assert.Equal(new Vector2(5 / 6f, 1 / 6f), mesh.UVs[0]);
                Assert.Equal(new Vector2(2 / 6f, 5 / 6f), mesh.UVs[3]);
                // The right edge of a 3-wide sprite drawn at the origin is x 3, and its bottom is
                // 4 below the top of a 180-high y-up screen.
                Assert.Equal((3f, 180f - 4), (mesh.Vertices[0].x, mesh.Vertices[0].y));
            });
        }

        [Fact]
        public void ResourcePathsMayUseBackslashesAndExtensions()
        {
            WithResources((game, host) =>
            {
                // The path with a backslash and an extension loads the 24-wide logo under the new
                // name Logo.
                Assert.Equal(24, game.AddImage("Logo", "Textures\\BrarafenSoftware.png").Width);
                Assert.Equal("Credits\nThanks", game.ReadText("Text\\Credits.txt"));
                // A name that does not end in .xml is read as bytes rather than text.
                var manifest = (ImageManifest)game.DeserializeXml("Data\\Sprites.bytes", typeof(ImageManifest));
                Assert.Equal("Corner", manifest.SpriteSheets[0].Sprites[0].ImageName);
            });
        }
    }
}
