/*
 * Holds an image manifest as two settable arrays, one of entries and one of sprite sheets, with no
 * logic of its own.
 */
namespace PixelEngine
{
		public class ImageManifest
		{
				private ImageManifestEntry[] _Entries;
				public ImageManifestEntry[] Entries
				{
						get { return _Entries; }
						set { _Entries = value; }
				}

				private ImageManifestSpriteSheet[] _SpriteSheets;
				public ImageManifestSpriteSheet[] SpriteSheets
				{
						get { return _SpriteSheets; }
						set { _SpriteSheets = value; }
				}
		}
}
