using System.IO;
using Billing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using PixelEngineUniversal.Input;
using UnityEngine;
using Color = UnityEngine.Color;
using SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace PixelEngine
{
	/// <summary>
	/// The MonoBehaviour that Unity calls: Run starts PixGame.Instance and each Update drives one
	/// frame of it. It also carries out the game's drawing, loading and platform calls.
	/// </summary>
	public class UnityHost : MonoBehaviour
	{
		PixGame game;
		SpriteBatch spriteBatch = new SpriteBatch();
		TouchScreenKeyboard keyboard;
		KeyboardInputCallback keyboardCallback;
		object keyboardUserData;

		/// <summary>
		/// Applied to the position and size of everything drawn while it is set.
		/// </summary>
		public Matrix CameraTransform { get; set; } = Matrix.Identity;

		/// <summary>
		/// The Unity layer that the next BeginDrawImages opens the batch on.
		/// </summary>
		public int DrawLayer { get; set; }

		/// <summary>
		/// Unity reads the mouse in PixInputManager, so this stays null.
		/// </summary>
		public IMouseHandler MouseHander { get; set; }

		public float ScreenPPI { get { return Screen.dpi; } }

		public float MasterVolume
		{
			get { return SoundEffect.MasterVolume; }
			set { SoundEffect.MasterVolume = value; }
		}

		public bool IsTrialMode { get { return !Store.IsPurchased; } }

		public void Run()
		{
			game = PixGame.Instance;
			UpdateSpriteTransform();
			game.Initialize();
			game.LoadContent();
		}

		public void Update()
		{
			// Unity calls Update every frame, also before Run has started the game.
			if (game == null)
				return;
			SpriteBatch.Reset();
			QuadBatch.Reset();
			game.UpdateInternal(Time.deltaTime);
			game.Draw();
			SpriteBatch.DrawAll();
			QuadBatch.DrawAll();
			if (keyboard != null && keyboard.status == TouchScreenKeyboard.Status.Done)
			{
				TouchScreenKeyboard doneKeyboard = keyboard;
				keyboard = null;
				keyboardCallback(doneKeyboard.text, keyboardUserData);
			}
		}

		public void OnApplicationFocus(bool hasFocus)
		{
			if (game == null)
				return;
			if (hasFocus)
				game.RegainedControl();
			else
				game.LostControl();
		}

		public void OnApplicationQuit()
		{
			if (game != null)
				game.Exiting();
		}

		public void BeginDrawImages(bool sortByDepth)
		{
			spriteBatch.Begin(sortByDepth, DrawLayer);
		}

		public void EndDrawImages()
		{
			spriteBatch.End();
		}

		public void ClearScreen(PixColor color)
		{
			Camera.main.backgroundColor = new Color(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
		}

		// Nothing to do on Unity for these two: SpriteBatch.DrawAll queues every batch after the
		// ones before it, so the overlay is drawn over the scene, and no scissor rectangle is set.
		public void ClearDepth()
		{
		}

		public void ClearScissorRectangle()
		{
		}

		/// <summary>
		/// Points the orthographic main camera at 0..ScreenWidth by 0..ScreenHeight. It stands 5
		/// units back, so sprites from z 0 (unsorted) to z 990 (depth 1 in SpriteBatch's range)
		/// lie between its clip planes, 0.3 and 1000 units ahead.
		/// </summary>
		public void UpdateSpriteTransform()
		{
			Camera camera = Camera.main;
			camera.orthographic = true;
			camera.orthographicSize = PixGame.Instance.ScreenHeight / 2f;
			camera.transform.position = new Vector3(PixGame.Instance.ScreenWidth / 2f, PixGame.Instance.ScreenHeight / 2f, -5);
		}

		public void ResizeScreen(int newWidth, int newHeight)
		{
			Screen.SetResolution((int)(newWidth * PixGame.ScreenScale), (int)(newHeight * PixGame.ScreenScale), false);
			UpdateSpriteTransform();
		}

		public void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
		{
			DrawImage(image, x, y, depth, color, 1, SpriteEffects.None);
		}

		public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
		{
			DrawImage(image, x, y, depth, color, scale, SpriteEffects.None);
		}

		public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			ApplyCameraTransform(ref x, ref y, ref scale);
			spriteBatch.Draw(image, x, y, depth, color, scale, spriteEffects);
		}

		public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
		{
			DrawImage(image, x, y, depth, ref srcRect, color, 1, SpriteEffects.None);
		}

		public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
		{
			ApplyCameraTransform(ref x, ref y, ref scale);
			spriteBatch.Draw(image, x, y, ref srcRect, depth, color, scale, spriteEffects);
		}

		public void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
		{
			Vector2 position = Vector2.Transform(new Vector2(destRect.X, destRect.Y), CameraTransform);
			Rectangle transformedRect = new Rectangle((int)position.X, (int)position.Y, (int)(destRect.Width * CameraTransform.M11), (int)(destRect.Height * CameraTransform.M22));
			spriteBatch.Draw(image, ref transformedRect, ref srcRect, depth, color, 1, SpriteEffects.None);
		}

		/// <summary>
		/// Moves the point by CameraTransform and scales the size by its scale.
		/// </summary>
		void ApplyCameraTransform(ref float x, ref float y, ref float scale)
		{
			Vector2 position = Vector2.Transform(new Vector2(x, y), CameraTransform);
			x = position.X;
			y = position.Y;
			scale *= CameraTransform.M11;
		}

		public string GetResourcePath(string path)
		{
			return path.Replace("\\", "/");
		}

		/// <summary>
		/// Loads from Resources with the extension stripped, as PixGame does.
		/// </summary>
		UnityEngine.Object LoadResource(string path)
		{
			return Resources.Load(Path.ChangeExtension(GetResourcePath(path), null));
		}

		public PixImage LoadImage(string imageName, string imagePath)
		{
			return new PixImage((Texture2D)LoadResource(imagePath));
		}

		public PixFont LoadFont(string fontName, string fontPath)
		{
			return new PixFont(LoadImage(fontName, fontPath));
		}

		public Stream OpenContentStream(string path)
		{
			return new MemoryStream(((TextAsset)LoadResource(path)).bytes);
		}

		public PixSound LoadSound(string soundName, string soundPath)
		{
			using (Stream stream = OpenContentStream(soundPath))
			{
				return new PixSound(soundName, SoundEffect.FromStream(stream));
			}
		}

		public void OpenURL(string url)
		{
			Application.OpenURL(url);
		}

		public void RateGame()
		{
			ShowGamePage(Application.identifier);
		}

		public void ShowGamePage(string appID)
		{
			OpenURL("market://details?id=" + appID);
		}

		public void ShowCompanyInStore()
		{
			OpenURL("market://search?q=pub:" + Application.companyName);
		}

		public void PurchaseGame()
		{
			Store.StartPurchase();
		}

		public void Exit()
		{
			Application.Quit();
		}

		public void Suspend()
		{
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			unity.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("moveTaskToBack", true);
		}

		/// <summary>
		/// Opens Unity's on-screen keyboard with defaultText; Update hands the text to callback once
		/// the keyboard reports done.
		/// </summary>
		public void GetKeyboardInput(string title, string description, string defaultText, KeyboardInputCallback callback, object userData)
		{
			keyboard = TouchScreenKeyboard.Open(defaultText);
			keyboardCallback = callback;
			keyboardUserData = userData;
		}
	}
}
