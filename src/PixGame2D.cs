/*
 * Runs a 2D pixel game on top of PixGame: the constructor sets the global pixel scale to 6, and
 * Initialize installs a PixPixelScene whose camera values the Camera properties pass straight
 * through to. Update advances the scene only while the game is not paused. Draw keeps a fixed
 * order: clear the scene layer, draw scene images under the camera transform, draw immediate
 * images, run the game state's post-draw, clear depth, then draw the UI and cursor on the overlay
 * layer.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class PixGame2D:PixGame
	{
		private static PixGame2D instance;

		public static PixGame2D Instance
		{
			get
			{
				// Returns null when the running game is not a PixGame2D.
				return PixGame.Instance as PixGame2D;
			}
		}

		public float CameraX
		{
			get
			{
				return Scene.CameraX;
			}
			set
			{
				Scene.CameraX = value;
			}
		}

		public float CameraDX
		{
			get
			{
				return Scene.CameraDX;
			}
			set
			{
				Scene.CameraDX = value;
			}
		}

		public float CameraY
		{
			get
			{
				return Scene.CameraY;
			}
			set
			{
				Scene.CameraY = value;
			}
		}

		public float CameraDY
		{
			get
			{
				return Scene.CameraDY;
			}
			set
			{
				Scene.CameraDY = value;
			}
		}

		public PixPixelScene Scene
		{
			get
			{
				// Null before Initialize runs or when the scene is not a PixPixelScene, so the
				// camera properties throw NullReferenceException in those cases.
				return scene as PixPixelScene;
			}
		}

		public PixGame2D (int screenWidth, int screenHeight) : base(screenWidth, screenHeight)
		{
			PixGame.PixelScale = 6;
			instance = this;
		}

		public override void Initialize ()
		{
			base.Initialize ();

			scene = new PixPixelScene ();
		}

		public override void Update (float secondsElapsed)
		{
			base.Update (secondsElapsed);

			if (!Paused) {
				scene.Update (secondsElapsed);
			}
		}

		public override void Draw ()
		{
			gameHost.DrawLayer = PixGame2DLayers.SceneLayer;
			gameHost.ClearScreen (backgroundColor);
			gameHost.ClearScissorRectangle ();

			if (currentGameState == null || currentGameState.DrawScene) {
				DrawImages ();
			}
			
			gameHost.BeginDrawImages (false);
			DrawImagesImmediate ();
			gameHost.EndDrawImages ();

			if (currentGameState != null) {
				currentGameState.PostDraw ();
			}

			ClearDepth ();
			gameHost.ClearScissorRectangle ();

			gameHost.DrawLayer = PixGame2DLayers.Overlay;
			gameHost.BeginDrawImages (false);
			userInterface.Draw ();
			if (MouseCursor != null)
				MouseCursor.Draw ();
			gameHost.EndDrawImages ();
		}

		public virtual void DrawImages ()
		{
			gameHost.CameraTransform = scene.GetCameraTransform ();
			// Depth sorting is on unless PixGame.SuppressDepthSort is set.
			gameHost.BeginDrawImages (!PixGame.SuppressDepthSort);
			if (currentGameState != null) {
				currentGameState.DrawImages ();
			}
			scene.Draw ();
			gameHost.EndDrawImages ();
			// Reset to identity so the immediate and overlay passes that follow draw in screen
			// space.
			gameHost.CameraTransform = Matrix.Identity;
		}

		public virtual void DrawImagesImmediate ()
		{
            if (currentGameState != null) currentGameState.DrawImmediate();
		}
	}
}
