/*
 * Serves as the abstract base for a game running on a UnityHost. It holds the screen size and
 * scale, name-keyed dictionaries of images, sounds, music and fonts loaded through the host, a
 * state machine with a name stack and timed transitions, a scene stack, background music with
 * fades, and XML save data through StorageManager. The constructor sets the static Instance.
 * SetGameHost must come before Initialize, because MasterVolume and most other members forward to
 * gameHost. Initialize creates the input manager and storage, and LoadContent builds the UI and
 * the white pixel image. UpdateInternal clamps each frame's time and runs Update, which advances
 * input, UI, transitions, the current state and music fades.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using PixelEngineUniversal.Input;
using UnityEngine;
using Color = Microsoft.Xna.Framework.Color; // ambiguity with other libraries
using Point = Microsoft.Xna.Framework.Point; // ambiguity with other libraries

namespace PixelEngine
{
	public abstract class PixGame
	{
		/// <summary>
		/// Points at the most recently constructed game, so only one game is reachable through it
		/// at a time.
		/// </summary>
		public static PixGame Instance { get; private set; }
		/// <summary>
		/// Read only by AddScaledFont in this class. Until something sets it, it is 0, which gives
		/// font scale 0.
		/// </summary>
		public static int PixelScale { get; set; }

		public string DefaultImagePath { get; set; }
		public string DefaultSoundPath { get; set; }
		public string DefaultMusicPath { get; set; }
		public string DefaultFontPath { get; set; }
		/// <summary>
		/// LoadImageManifest overwrites this once per sprite sheet, so after a manifest loads it
		/// holds the last sheet's value.
		/// </summary>
		public bool RequireReadableImages { get; set; }

		public UnityHost GameHost { get { return gameHost; } }
		public bool IsTrialMode { get { return gameHost.IsTrialMode; } }

		protected int screenWidth;
		protected int screenHeight;
		protected UnityHost gameHost;
		/// <summary>
		/// Each asset dictionary is keyed by the name the asset was added under. Adding again under
		/// the same name replaces the entry.
		/// </summary>
		protected Dictionary<string, PixImage> images = new Dictionary<string, PixImage>();
		protected Dictionary<string, PixSound> sounds = new Dictionary<string, PixSound>();
		protected Dictionary<string, PixSound> music = new Dictionary<string, PixSound>();
		protected Dictionary<string, PixFont> fonts = new Dictionary<string, PixFont>();
		protected PixFont defaultFont;
		protected PixColor backgroundColor = PixColor.Black;
		protected PixImage singleWhitePixelImage;
		/// <summary>
		/// Holds the frame time after UpdateInternal has clamped it to MaxSecondsElapsed.
		/// </summary>
		protected float secondsElapsed;
		protected float totalSecondsElapsed;
		protected bool paused;
		protected PixUI userInterface;
		protected Dictionary<string, PixGameState> gameStates = new Dictionary<string, PixGameState>();
		/// <summary>
		/// Holds state names, not states. PopGameState looks each name up again in gameStates.
		/// </summary>
		protected UnityStack<string> gameStateStack = new UnityStack<string>();
		protected PixGameState currentGameState;
		/// <summary>
		/// Holds the outgoing state while its transition runs. Update stops and clears it once
		/// UpdateTransitionInternal returns false, and a newer transition also stops it.
		/// </summary>
		protected PixGameState transitionGameState;
		protected string currentGameStateName;
		protected Stack<PixScene> sceneStack = new Stack<PixScene>();
		protected PixScene scene;
		protected float msPerFrame;
		/// <summary>
		/// The looping instance of the current song, or null when no music is playing.
		/// </summary>
		protected PixSoundInstance backgroundMusic;
		/// <summary>
		/// Both fades share musicSeconds as their timer. A fade-out runs while musicFadeOutSeconds
		/// is above 0, then FadeMusicIn resets the timer for the fade-in.
		/// </summary>
		float musicFadeInSeconds;
		float musicFadeOutSeconds;
		float musicSeconds;
		protected bool musicOverrideEnabled;
		protected float musicVolume = 0.7f;
		protected bool musicEnabled = true;
		/// <summary>
		/// The trial flag recorded when control was lost. RegainedControl compares it with the
		/// current flag.
		/// </summary>
		bool wasTrialMode;

		/// <summary>
		/// Gives the static flags their defaults before any instance exists.
		/// </summary>
		static PixGame()
		{
			SupportsTouch = false;
			UseDirectionalInputInDialogs = false;
			IsTouchOnly = false;
			ScreenScale = 1;
			WebsiteURL = "http://gamestudio.example";
		}

		public static bool SupportsTouch;
		public static bool UseDirectionalInputInDialogs;
		public static bool IsTouchOnly;
		public static PixRandom Random;
		public static PixInputManager InputManager;

		public PixGame(int screenWidth, int screenHeight)
		{
			Instance = this;
			SuppressDepthSort = false;
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;
			DefaultFontPath = "Fonts";
			DefaultImagePath = "Textures";
			DefaultSoundPath = "Audio";
			DefaultMusicPath = "Music";
			RequireReadableImages = false;
			BackgroundColor = PixColor.Black;
			Random = new PixRandom();
			// 1/20 gives 0.05 s. UpdateInternal clamps longer frames to this, so after a 0.2 s
			// stall the game advances only 0.05 s.
			MaxSecondsElapsed = 1 / 20f;
			// 1000/60 gives about 16.67 ms for 60 frames per second. This class only stores the
			// value.
			msPerFrame = 1f / 60 * 1000;
		}

		/// <summary>
		/// Divides the current logical size, so 1920x1080 at scale 2 becomes 960x540. A second call
		/// divides the already reduced size again.
		/// </summary>
		public void SetScreenScale(float scale)
		{
			ScreenScale = scale;
			screenWidth = (int)(screenWidth / scale);
			screenHeight = (int)(screenHeight / scale);
		}

		// hack for Android/Ouya scaling
		public void SetScreenScale(int minHeight, int maxHeight, int minWidth, int maxWidth, float scaleFactor)
		{
			// Raises the scale by scaleFactor until a non-zero max limit is met, stepping back one
			// step if a non-zero min is undershot. Example with height 1080, max 400, min 200 and
			// step 1: scale 1 gives 1080, scale 2 gives 540, scale 3 gives 360, which is at or
			// under 400, so the result is 360 at scale 3. With min 500 instead, scale 3 falls
			// under 500, so the previous step is kept: 540 at scale 2.
			float scale = 1;
			int lastScreenWidth = screenWidth;
			int lastScreenHeight = screenHeight;
			float lastScale = 1;
			int newScreenWidth, newScreenHeight;
			while (true)
			{
				newScreenWidth = (int)(screenWidth / scale);
				newScreenHeight = (int)(screenHeight / scale);
				if ((minHeight != 0 && newScreenHeight < minHeight) || (minWidth != 0 && newScreenWidth < minWidth))
				{
					scale = lastScale;
					newScreenWidth = lastScreenWidth;
					newScreenHeight = lastScreenHeight;
					break;
				}
				if ((maxHeight != 0 && newScreenHeight <= maxHeight) || (maxWidth != 0 && newScreenWidth <= maxWidth))
					break;
				lastScreenWidth = newScreenWidth;
				lastScreenHeight = newScreenHeight;
				lastScale = scale;
				scale += scaleFactor;
			}
			screenWidth = newScreenWidth;
			screenHeight = newScreenHeight;
			ScreenScale = scale;
		}

		/// <summary>
		/// Must be called before Initialize, since the MasterVolume setter there forwards to
		/// gameHost.
		/// </summary>
		public void SetGameHost(UnityHost gameHost)
		{
			this.gameHost = gameHost;
		}

		public virtual void Initialize()
		{
			// Creates the static InputManager, which Update, ResumeGame and SetGameState all use,
			// so this must run before the first state change or frame.
			InputManager = new PixInputManager();
			MasterVolume = 0.7f;
			InitializeStorageManager();
		}

		public virtual void LoadContent()
		{
			// Starts the loading indicator before any assets load. UpdateLoading draws nothing
			// until DefaultFont is set.
			if (ShowContentLoadingIndicator)
				StartLoading();
			userInterface = new PixUI(0, 0, screenWidth, screenHeight);
			singleWhitePixelImage = PixImageGen.CreateSinglePixelImage(PixColor.White);
			singleWhitePixelImage.CanTile = true;
		}

		protected virtual void InitializeStorageManager()
		{
			StorageManager = new StorageManager();
		}

		/// <summary>
		/// With gameSizeOnly, only the logical size and the sprite transform change, and the host
		/// window is not resized. The UI is flagged so it lays out again at the new size.
		/// </summary>
		public virtual void ResizeScreen(int newWidth, int newHeight, bool gameSizeOnly)
		{
			screenWidth = newWidth;
			screenHeight = newHeight;
			if (UserInterface != null)
			{
				UserInterface.Width = newWidth;
				UserInterface.Height = newHeight;
				UserInterface.NeedLayoutUpdate = true;
			}
			if(gameSizeOnly)
				GameHost.UpdateSpriteTransform();
			else
				GameHost.ResizeScreen(newWidth, newHeight);
		}

		public virtual void Run()
		{
			gameHost.Run();
		}

		public int ScreenWidth { get { return screenWidth; } }
		public int ScreenHeight { get { return screenHeight; } }
		public static float ScreenScale { get; set; }
		/// <summary>
		/// Divides the host's PPI by ScreenScale to match the reduced logical resolution.
		/// </summary>
		public int ScreenPPI { get { return (int)(gameHost.ScreenPPI / ScreenScale); } }
		public static string WebsiteURL { get; set; }
		public static bool SuppressDepthSort { get; set; }
		public MouseCursor MouseCursor { get; set; }

		public PixUI UserInterface { get { return userInterface; } }
		public PixFont DefaultFont { 
			get { 
				return defaultFont; 
			} 
			set { 
				defaultFont = value; 
			} 
		}
		public bool ShowContentLoadingIndicator { get; set; }

		public Microsoft.Xna.Framework.Rectangle TitleSafeArea
		{
			get
			{
				// Keeps a 10% margin on every side. For 1280x720 this gives (128, 72, 1024, 576).
				if (AppStore.NeedsTitleSafeArea)
				{
					return new Rectangle(
						(int)(ScreenWidth * 0.1f),
						(int)(ScreenHeight * 0.1f),
						(int)(ScreenWidth * 0.8f),
						(int)(ScreenHeight * 0.8f));
				}
				else
				{
					return new Rectangle(
						0,
						0,
						ScreenWidth,
						ScreenHeight);
				}
			}
		}

		public PixColor BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }
		public PixImage SingleWhitePixelImage { get { return singleWhitePixelImage; } set { singleWhitePixelImage = value; } }
		public float SecondsElapsed { get { return secondsElapsed; } }
		public float TotalSecondsElapsed { get { return totalSecondsElapsed; } }
		public bool Paused { get { return paused; } }

		// Music
		public virtual bool RumbleEnabled { get { return InputManager.RumbleEnabled; } set { InputManager.RumbleEnabled = value; } }
		public virtual float MasterVolume
		{
			get { return gameHost.MasterVolume; }
			set { gameHost.MasterVolume = value; }
		}
		/// <summary>
		/// Applies at once to playing music. During a fade, the next Update overwrites the volume
		/// with the faded value.
		/// </summary>
		public virtual float MusicVolume {
			get { return musicVolume; }
			set { 
				musicVolume = value; 
				if (backgroundMusic != null) 
					backgroundMusic.SetVolume(musicVolume); 
			} 
		}
		// Music Override means that we don't change the song when moving to a new level, making each song continous
		public bool MusicOverrideEnabled { get { return musicOverrideEnabled; } set { musicOverrideEnabled = value; } }
		/// <summary>
		/// Checked only by PlayBackgroundMusic. Turning it off does not stop music that is already
		/// playing.
		/// </summary>
		public bool MusicEnabled { get { return musicEnabled; } set { musicEnabled = value; } }

		public string CurrentGameStateName { get { return currentGameStateName; } }
		public PixGameState CurrentGameState { get { return currentGameState; } }
		public PixScene Scene { get { return scene; } }
		public virtual PixScene UIScene { get { return scene; } }
		public float MaxSecondsElapsed { get; set; }
		public float MsPerFrame { get { return msPerFrame; } set { msPerFrame = value; } }
		public IStorageManager StorageManager { get; set; }

		public void PauseGame()
		{
			paused = true;
		}

		/// <summary>
		/// Clears pressed input on resume, as SetGameState does on every state change.
		/// </summary>
		public void ResumeGame()
		{
			paused = false;
			InputManager.ClearPressed();
		}

		public void AddObject(PixObject obj)
		{
			// This and the following object and collision methods forward to the current scene.
			// They throw if no scene has been set.
			scene.AddObject(obj);
		}

		public void RemoveObject(PixObject obj)
		{
			scene.RemoveObject(obj);
		}

		public void RemoveAllObjects()
		{
			scene.RemoveAllObjects();
		}

		public void RemoveAllObjectsExcept(PixObject keepObject)
		{
			scene.RemoveAllObjectsExcept(keepObject);
		}

		public OrderedThreadSafeList<PixObject> GetCollisionGroup(string name)
		{
			return scene.GetCollisionGroup(name);
		}

		public void RegisterForCollisions(PixCollidableObject entity)
		{
			scene.RegisterForCollisions(entity);
		}

		public void UnregisterForCollisions(PixCollidableObject entity)
		{
			scene.UnregisterForCollisions(entity);
		}

		public PixCollidableObject FindClosest(PixCollidableObject entity, string collisionGroup, float maxDistance)
		{
			return scene.FindClosest(entity, collisionGroup, maxDistance);
		}

		public PixCollidableObject FindClosest(float x, float y, string collisionGroup, float maxDistance)
		{
			return scene.FindClosest(x, y, collisionGroup, maxDistance);
		}

		public void PushScene(PixScene newScene)
		{
			// Pushes the current scene even when it is null, so PopScene restores exactly what was
			// there. Popping an empty stack throws.
			sceneStack.Push(scene);
			scene = newScene;
		}

		public void PopScene()
		{
			scene = sceneStack.Pop();
		}

		public void AddGameState(String name, PixGameState gameState)
		{
			// Stores the key on the state, so SetGameState can record currentGameStateName from
			// the state itself. A repeated name replaces the earlier state.
			gameState.Name = name;
			gameStates[name] = gameState;
		}

		public PixGameState GetGameState(String name)
		{
			// Throws KeyNotFoundException for a name that was never added.
			return gameStates[name];
		}

		public void SetGameState(String name)
		{
			SetGameState(name, true, true);
		}

		public void SetGameState(String name, bool stopPrevious, bool startNew)
		{
			SetGameState(gameStates[name], stopPrevious, startNew);
		}

		/// <summary>
		/// The incoming state's TransitionSeconds decides how the old state ends. At 0 it is
		/// stopped at once. Otherwise it becomes transitionGameState and keeps animating in Update,
		/// and any transition still running is stopped first, so only one outgoing state animates.
		/// startNew false calls Resume instead of Start; PopGameState uses this for suspended
		/// states.
		/// </summary>
		public void SetGameState(PixGameState state, bool stopPrevious, bool startNew)
		{
			InputManager.ClearPressed();
			currentGameStateName = state.Name;
			if (stopPrevious && currentGameState != null)
			{
				if (state.TransitionSeconds == 0)
				{
					currentGameState.BeginTransition();
					currentGameState.Stop();
				}
				else
				{
					currentGameState.BeginTransition();
					if (transitionGameState != null)
						transitionGameState.Stop();
					transitionGameState = currentGameState;
				}
			}
			currentGameState = state;
			currentGameState.Suspended = false;
			if (startNew)
				currentGameState.Start();
			else
				currentGameState.Resume();
		}

		public void PushGameState(String name)
		{
			PushGameState(name, true, null);
		}

		public void PushGameState(String name, bool stopPrevious)
		{
			PushGameState(name, stopPrevious, null);
		}

		public void PushGameState(String name, bool stopPrevious, Action resumeAction)
		{
			if (currentGameState != null)
			{
				// With stopPrevious false, the old state is neither stopped nor started again
				// later: it is marked Suspended, so PopGameState resumes it. ResumeAction is
				// overwritten on every push, with null when none is given.
				currentGameState.Suspended = !stopPrevious;
				currentGameState.ResumeAction = resumeAction;
				gameStateStack.Push(currentGameStateName);
			}
			SetGameState(name, stopPrevious, true);
		}

		public void PopGameState()
		{
			// Does nothing on an empty stack. The action runs before the switch, and the state
			// being left is always stopped or transitioned out.
			if (gameStateStack.Count > 0)
			{
				string previousState = gameStateStack.Pop();
				PixGameState state = gameStates[previousState];
				if (state.ResumeAction != null)
					state.ResumeAction();
				SetGameState(state, true, !state.Suspended);
			}
		}

		public void PopAllGameStates()
		{
			// Each pop goes through SetGameState with its transitions, ending on the bottom state.
			while (gameStateStack.Count > 0)
			{
				PopGameState();
			}
		}

		public Stream OpenContentStream(string path)
		{
			return gameHost.OpenContentStream(path);
		}

		/// <summary>
		/// Both branches load a Unity TextAsset through Resources.Load with the extension removed.
		/// ".xml" paths take the asset text and encode it as UTF-8, while other paths take its raw
		/// bytes. A missing asset makes Resources.Load return null, and the cast's member access
		/// then throws.
		/// </summary>
		public object DeserializeXml(string xmlPath, Type objectType)
		{
			UpdateLoading();
			string xml;
			if (xmlPath.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase))
			{
				xml = ((TextAsset)Resources.Load(Path.ChangeExtension(GameHost.GetResourcePath(xmlPath), null))).text;
				var serializer = new XmlSerializer(objectType);
				MemoryStream stream = new MemoryStream(StringToUTF8ByteArray(xml));
				return (serializer.Deserialize(stream));
			}
			else
			{
				byte[] data = ((TextAsset)Resources.Load(Path.ChangeExtension(GameHost.GetResourcePath(xmlPath), null))).bytes;
				XmlSerializer serializer = new XmlSerializer(objectType);
				MemoryStream ms = new MemoryStream(data);
				return serializer.Deserialize(ms);
			}
		}

		private byte[] StringToUTF8ByteArray(String pXmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			Byte[] byteArray = encoding.GetBytes(pXmlString);
			return byteArray;
		}

		public string ReadText(string textPath)
		{
			// Converts backslashes to slashes and removes every ".txt", so "Text\intro.txt" loads
			// resource "Text/intro". Unlike DeserializeXml, this does not pass through
			// GetResourcePath.
			string txt = ((TextAsset)Resources.Load(textPath.Replace("\\", "/").Replace(".txt", ""))).text;
			return txt;
		}

		public void LoadImageManifest(ImageManifest manifest)
		{
			LoadImageManifest(manifest, null);
		}

		/// <summary>
		/// A null namePrefix concatenates as empty text. Plain entries get UsedWidth and UsedHeight
		/// as their size.
		/// </summary>
		public void LoadImageManifest(ImageManifest manifest, string namePrefix)
		{
			if (manifest.Entries != null)
			{
				foreach (ImageManifestEntry entry in manifest.Entries)
				{
					PixImage image = AddImage(namePrefix + entry.ImageName, Path.Combine(DefaultImagePath, entry.ImageName));
					image.Width = entry.UsedWidth;
					image.Height = entry.UsedHeight;
				}
			}
			if (manifest.SpriteSheets != null)
			{
				foreach (ImageManifestSpriteSheet sheet in manifest.SpriteSheets)
				{
					// Set before the sheet's AddImage call, and left at the last sheet's value
					// afterwards.
					RequireReadableImages = sheet.RequireReadableImages;
					PixImage sheetImage = AddImage(namePrefix + sheet.SpriteSheetName, Path.Combine(DefaultImagePath, sheet.SpriteSheetName));
					if (sheet.Sprites != null)
					{
						foreach (ImageManifestSprite sprite in sheet.Sprites)
						{
							// The sprite shares the sheet's image and selects its area through the
							// offsets. It is stored under namePrefix and its own name.
							PixImage image = new PixImage(sheetImage);
							image.XOffset = sprite.XOffset;
							image.YOffset = sprite.YOffset;
							image.Width = sprite.Width;
							image.Height = sprite.Height;
							image.SpriteWidth = sprite.SpriteWidth;
							image.SpriteHeight = sprite.SpriteHeight;
							images[namePrefix + sprite.ImageName] = image;
						}
					}
				}
			}
		}

		// This doesn't need to be instance, but right now it's fine, since loading should only happen at major junctures (state changes)
		public PixImage AddImage(string imageName)
		{
			return AddImage(imageName, Path.Combine(DefaultImagePath, imageName));
		}

		/// <summary>
		/// Runs UpdateLoading before each load, so the indicator can advance during long loads. The
		/// image replaces any earlier one under the same name.
		/// </summary>
		public PixImage AddImage(string imageName, string imagePath)
		{
			UpdateLoading();
			PixImage image = gameHost.LoadImage(imageName, imagePath);
			images[imageName] = image;
			return image;
		}

		public PixImage AddImage(string imageName, PixImage image)
		{
			UpdateLoading();
			images[imageName] = image;
			return image;
		}

		/// <summary>
		/// Returns null for an unknown name, whereas GetFont throws.
		/// </summary>
		public PixImage GetImage(string imageName)
		{
			PixImage image;
			images.TryGetValue(imageName, out image);
			return image;
		}

		public PixSound AddSound(string soundName)
		{
			return AddSound(soundName, Path.Combine(DefaultSoundPath, soundName));
		}

		public PixSound AddSound(string soundName, string soundPath)
		{
			UpdateLoading();
			PixSound sound = gameHost.LoadSound(soundName, soundPath);
			sounds[soundName] = sound;
			return sound;
		}

		public void PlaySound(string soundName)
		{
			// Unknown names are ignored silently. The volume overload also skips any volume of 0
			// or less.
			if (sounds.ContainsKey(soundName)) 
			{
				sounds[soundName].Play();
			}
		}

		public void PlaySound(string soundName, float volume)
		{
			if (volume > 0)
			{
				if (sounds.ContainsKey(soundName)) 
				{
					sounds[soundName].Play(volume);
				}
			}
		}

		public PixSoundInstance StartSound(string soundName, bool loop)
		{
			return StartSound(soundName, loop, 1, 0, 0);
		}

		public PixSoundInstance StartSound(string soundName, bool loop, float volume)
		{
			return StartSound(soundName, loop, volume, 0, 0);
		}

		public PixSoundInstance StartSound(string soundName, bool loop, float volume, float pitch, float pan)
		{
			// Throws for a name never added through AddSound. Music names live in a separate
			// dictionary.
			PixSoundInstance instance = sounds[soundName].CreateInstance();
			instance.SetVolume(volume);
			instance.instance.Pitch = pitch;
			instance.instance.Pan = pan;
			instance.Play(loop);
			return instance;
		}

		public PixSound AddMusic(string musicName)
		{
			return AddMusic(musicName, Path.Combine(DefaultMusicPath, musicName));
		}

		public PixSound AddMusic(string musicName, string musicPath)
		{
			UpdateLoading();
			// Kept apart from sounds, so FadeMusicIn only finds names added here.
			music[musicName] = gameHost.LoadSound(musicName, musicPath);
			return music[musicName];
		}

		/// <summary>
		/// The requested song's name. It stays set after StopBackgroundMusic(false), so FadeMusicIn
		/// can still start it.
		/// </summary>
		String musicToPlay;

		public bool PlayBackgroundMusic(string musicName)
		{
			return PlayBackgroundMusic(musicName, 0, 0);
		}

		/// <summary>
		/// Returns false only when music is disabled. Asking for the song already playing returns
		/// true without restarting, even with other fade times. With nothing playing, the song
		/// starts at once. With fadeOutSeconds 0, the old song stops and the new one starts.
		/// Otherwise only the timer is reset, and Update fades the old song out before FadeMusicIn.
		/// Example with fadeOut 2 and fadeIn 1: the old song falls over 2 s, then the new one rises
		/// from silence over 1 s.
		/// </summary>
		public bool PlayBackgroundMusic(string musicName, float fadeOutSeconds, float fadeInSeconds)
		{
			if (!MusicEnabled)
				return false;
			if (backgroundMusic != null && musicName == musicToPlay)
			{
				return true;
			}
			musicFadeOutSeconds = fadeOutSeconds;
			musicFadeInSeconds = fadeInSeconds;
			musicToPlay = musicName;
			if (backgroundMusic == null)
			{
				// Nothing plays, so there is nothing to fade out.
				musicFadeOutSeconds = 0;
				FadeMusicIn();
				return true;
			}
			if (musicFadeOutSeconds == 0)
			{
				// Passes false to keep musicToPlay, which FadeMusicIn reads on the next line.
				StopBackgroundMusic(false);
				FadeMusicIn();
				return true;
			}
			musicSeconds = 0;
			return true;
		}

		/// <summary>
		/// Does nothing for a null or empty name, and throws for a name not added through AddMusic.
		/// The song loops, starting silent when a fade-in is pending.
		/// </summary>
		void FadeMusicIn()
		{
			if (String.IsNullOrEmpty(musicToPlay))
				return;
			musicSeconds = 0;
			backgroundMusic = music[musicToPlay].CreateInstance();
			backgroundMusic.Play(true);
			if (musicFadeInSeconds == 0)
			{
				backgroundMusic.SetVolume(musicVolume);
			}
			else
			{
				backgroundMusic.SetVolume(0);
			}
		}

		public void StopBackgroundMusic()
		{
			StopBackgroundMusic(true);
		}

		/// <summary>
		/// musicToPlay is cleared only when something was playing.
		/// </summary>
		public void StopBackgroundMusic(bool clearMusicToPlay)
		{
			if (backgroundMusic != null)
			{
				backgroundMusic.Stop();
				backgroundMusic = null;
				if (clearMusicToPlay)
				{
					musicToPlay = null;
				}
			}
		}

		public PixFont AddFont(string fontName)
		{
			return AddFont(fontName, Path.Combine(DefaultFontPath, fontName));
		}

		public PixFont AddFont(string fontName, string fontPath)
		{
			UpdateLoading();
			PixFont font = gameHost.LoadFont(fontName, fontPath);
			fonts[fontName] = font;
			return font;
		}

		/// <summary>
		/// Unlike the path overload, this does not call UpdateLoading.
		/// </summary>
		public PixFont AddFont(string fontName, PixImage fontImage)
		{
			PixFont font = new PixFont(fontImage, false);
			fonts[fontName] = font;
			return font;
		}

		public void AddFont(string fontName, PixFont font)
		{
			fonts[fontName] = font;
		}

		public PixFont GetFont(string fontName)
		{
			return fonts[fontName];
		}

		/// <summary>
		/// Caches scaled fonts by image name, apart from fonts. Every name mapped to one image
		/// shares the same font object, so changing its settings through one name affects all of
		/// them.
		/// </summary>
		Dictionary<string, PixFont> loadedFonts = new Dictionary<string, PixFont>();

		public int AddScaledFont(string name, string baseName, float sizeMultiplier)
		{
			// Picks the font size step from the pixel scale. Example: PixelScale 3 with multiplier
			// 1.5 gives scale 4 and image "<baseName>-4". The result is cached by that image name,
			// so each base name and scale loads its font once.
			int scale = (int)Math.Floor(PixelScale * sizeMultiplier);
			string imageName = baseName + "-" + scale;
			if (loadedFonts.ContainsKey(imageName))
			{
				AddFont(name, loadedFonts[imageName]);
				return scale;
			}
			PixFont font = AddFont(name, GetImage(imageName));
			// Spacing and line spacing are set to minus the scale, for example -4 at scale 4. If
			// the image was never added, GetImage passes null into the font.
			font.Spacing = -scale;
			font.LineSpacing = -scale;
			font.EmptyLinePercent = 0.5f;
			loadedFonts[imageName] = font;
			return scale;
		}

		public virtual void Exit()
		{
			gameHost.Exit();
		}

		public virtual void Exiting()
		{
		}

		public virtual void UserSigningIn()
		{
		}

		public virtual void UserSignedIn()
		{
		}

		public virtual void UserSigningOut()
		{
		}

		public virtual void UserSignedOut()
		{
		}

		/// <summary>
		/// Records the trial flag, so RegainedControl can detect a purchase made while the game was
		/// away.
		/// </summary>
		public virtual void LostControl()
		{
			wasTrialMode = IsTrialMode;
		}

		public virtual void RegainedControl()
		{
			// GamePurchased fires only on a change from trial to full across the lost and regained
			// pair.
			if (wasTrialMode && !IsTrialMode)
			{
				GamePurchased();
			}
			wasTrialMode = IsTrialMode;
		}

		public void Suspend()
		{
			gameHost.Suspend();
		}

		public virtual void GamePurchased()
		{
		}

		public virtual void PurchaseGame()
		{
			gameHost.PurchaseGame();
		}

		public void OpenUrl(string url)
		{
			gameHost.OpenURL(url);
		}

		public void RateGame()
		{
			gameHost.RateGame();
		}

		public void ShowWebsite()
		{
			OpenUrl(WebsiteURL);
		}

		public void ShowCompanyInStore()
		{
			gameHost.ShowCompanyInStore();
		}

		public void ShowGamePage(string appID)
		{
			gameHost.ShowGamePage(appID);
		}

		public void ShareImage(string imagePath, string mimeType, string message)
		{
			ShareFile(imagePath, mimeType);
		}

		public void ShareFile(string filePath, string mimeType)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("setType", mimeType);
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intentObject);
		}

		public void GetKeyboardInput(string title, string description, string defaultText, KeyboardInputCallback callback, object userData)
		{
			gameHost.GetKeyboardInput(title, description, defaultText, callback, userData);
		}



		internal void UpdateInternal(float secondsElapsed)
		{
			// Clearing this stops the loading indicator. It shows only until the first frame, or
			// again after StartLoading.
			loadingContent = false;
			if (secondsElapsed > MaxSecondsElapsed)
				secondsElapsed = MaxSecondsElapsed;
			this.secondsElapsed = secondsElapsed;
			Update(secondsElapsed);
		}

		public virtual void Draw()
		{
		}

		/// <summary>
		/// Transitions, UI and input keep updating while paused. Only the current state is skipped,
		/// unless it sets UpdateWhenPaused.
		/// </summary>
		public virtual void Update(float secondsElapsed)
		{
			totalSecondsElapsed += secondsElapsed;
			InputManager.Update(secondsElapsed);
			InputManager.UpdateUserInterface(userInterface);
			if (gameHost.MouseHander != null)
				gameHost.MouseHander.UpdateInput();
			userInterface.Update(secondsElapsed);
			if (AppStore.LeaderboardInterface != null)
				AppStore.LeaderboardInterface.Update(secondsElapsed);
			
			// Unity's mouse origin is bottom-left, so y is flipped after dividing by the scale. At
			// height 540, scale 2 and mouse y 100, this gives 540 - 50 = 490.
			if (MouseCursor != null) // MouseCursor could use MouseHandler instead of InputManager, I think
				MouseCursor.Update(UnityEngine.Input.mousePosition.x / ScreenScale, ScreenHeight - UnityEngine.Input.mousePosition.y / ScreenScale);
			if (transitionGameState != null)
			{
				if (!transitionGameState.UpdateTransitionInternal(secondsElapsed))
				{
					transitionGameState.Stop();
					transitionGameState = null;
				}
			}
			if (currentGameState != null && (!paused || currentGameState.UpdateWhenPaused))
			{
				currentGameState.Update(secondsElapsed);
			}
			// Music
			if (backgroundMusic != null)
			{
				if (musicFadeOutSeconds > 0)
				{
					musicSeconds += secondsElapsed;
					if (musicSeconds > musicFadeOutSeconds)
					{
						// Zeroed before FadeMusicIn, so the next frame takes the fade-in branch.
						// FadeMusicIn also resets musicSeconds.
						musicFadeOutSeconds = 0;
						backgroundMusic.Stop();
						backgroundMusic = null;
						FadeMusicIn();
					}
					else
					{
						// At 0.5 s of a 2 s fade-out with volume 0.7, this gives (1 - 0.25) * 0.7
						// = 0.525.
						backgroundMusic.SetVolume((1f - musicSeconds / musicFadeOutSeconds) * musicVolume);
					}
				}
				else
				{
					if (musicFadeInSeconds > 0)
					{
						musicSeconds += secondsElapsed;
						if (musicSeconds > musicFadeInSeconds)
						{
							backgroundMusic.SetVolume(musicVolume);
							musicFadeInSeconds = 0;
						}
						else
						{
							// At 0.25 s of a 1 s fade-in with volume 0.7, this gives 0.25 * 0.7 =
							// 0.175.
							backgroundMusic.SetVolume(musicSeconds / musicFadeInSeconds * musicVolume);
						}
					}
				}
			}
		}

		public void ClearScreen(PixColor color)
		{
			gameHost.ClearScreen(color);
		}

		public void ClearDepth()
		{
			gameHost.ClearDepth();
		}

		#region Save Data
		public Stream OpenSaveFile(string filename, bool readOnly, bool truncate)
		{
			// The save methods go through the StorageManager that InitializeStorageManager sets up
			// during Initialize.
			return StorageManager.OpenSaveFile(filename, readOnly, truncate);
		}

		public bool SaveFileExists(string filename)
		{
			return StorageManager.FileExists(filename);
		}

		public void DeleteSaveFile(string filename)
		{
			StorageManager.DeleteFile(filename);
		}

		public object ReadSaveData(string filename, Type objectType)
		{
			XmlSerializer serializer = new XmlSerializer(objectType);
			// Opens the file read-only without truncating, and disposes the stream after
			// deserializing.
			using (Stream stream = OpenSaveFile(filename, true, false))
			{
				object obj = serializer.Deserialize(stream);
				return obj;
			}
		}

		public bool LoadingContent { get { return loadingContent; } }
		bool loadingContent;
		StringBuilder loadingSB = new StringBuilder("Loading...");
		int numDots = 3;
		Stopwatch loadTimer = new Stopwatch();
		float loadX;
		float loadY;

		public void StartLoading()
		{
			loadingContent = true;
			loadTimer.Start();
		}

		/// <summary>
		/// Redraws at most every 0.5 s. The bottom-right position is measured once from
		/// "Loading...", and loadX of 0 means it has not been measured yet. The text cycles
		/// "Loading...", "Loading", "Loading.", "Loading..", then back to "Loading...". Drawing
		/// goes through Scene, so a scene must be set.
		/// </summary>
		public void UpdateLoading()
		{
			if (ShowContentLoadingIndicator)
			{
				if (loadingContent && DefaultFont != null)
				{
					float width, height;
					if (loadX == 0)
					{
						DefaultFont.MeasureString(loadingSB, out width, out height);
						loadX = ScreenWidth - width;
						loadY = screenHeight - height;
					}
					// Converts Stopwatch ticks to seconds by dividing by Stopwatch.Frequency.
					float elapsed = (float)loadTimer.ElapsedTicks / Stopwatch.Frequency;
					if (elapsed > 0.5f)
					{
						loadTimer.Reset();
						loadTimer.Start();
						GameHost.ClearScreen(PixColor.Black);
						// Loading holds up the frame, so the indicator goes to Unity at once.
						SpriteBatch.Reset();
						GameHost.BeginDrawImages(false);
						Scene.DrawTextAbsolute(loadingSB, DefaultFont, loadX, loadY, 0, PixColor.White, 1);
						GameHost.EndDrawImages();
						SpriteBatch.DrawAll();
						numDots++;
						if (numDots > 3)
						{
							loadingSB.Clear();
							loadingSB.Append("Loading");
							numDots = 0;
						}
						else
							loadingSB.Append('.');
					}
				}
			}
		}

		public SaveDataHandle ReserveSaveData(long requiredSpace)
		{
			return new SaveDataHandle();
		}

		public void WriteSaveData(string filename, object obj)
		{
			var serializer = new XmlSerializer(obj.GetType());
			// Opens for writing with truncation, so shorter data leaves no tail of the old file.
			// For one store type, the XML is built in memory and written in a single call.
			using (Stream stream = OpenSaveFile(filename, false, true))
			{
				if (AppStore.StoreType == EAppStore.WiiU)
				{
					using (MemoryStream memory = new MemoryStream())
					{
						serializer.Serialize(memory, obj);
						byte[] buffer = memory.ToArray();
						stream.Write(buffer, 0, buffer.Length);
					}
				}
				else
					serializer.Serialize(stream, obj);
			}
		}
		#endregion
	}
}
