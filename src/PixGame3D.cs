/*
 * Runs a 3D game on top of PixGame. Static fields hold lighting, fog and water settings shared by
 * every instance, and an assignable camera supplies the matrices used for unprojection. Update
 * advances the camera and then the scene, and skips both when the game was paused as the frame
 * began. Draw renders the 3D pass, then depth-sorted images on the same layer, clears depth, and
 * finally draws the UI and cursor on the overlay layer.
 */
using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class PixGame3D : PixGame
	{
		public static Vector3 LightDirection = Vector3.Normalize(new Vector3(1f, -1f, -0.25f));
		public static float DiffuseLight = 0.9f;
		public static float AmbientLight = 0.1f;
		public static PixColor FogColor = new PixColor(0.87f, 0.9f, 0.94f);
		public static float FogStart = 0;
		public static float FogDistance = 300f;
		public static bool DarkenFog = true;
		public static Vector3 WaterColor = new Vector3(0.4352941f, 0.6196079f, 0.6980392f);
		public static float WaterLevel = 0f;
		public static bool UseDeferredRendering = false;

		public static PixGame3D Instance
		{
			get
			{
				return PixGame.Instance as PixGame3D;
			}
		}

		private static PixGame instance;

		private IPixCamera camera;

		public PixGame3D (int screenWidth, int screenHeight) : base(screenWidth, screenHeight)
		{
			instance = this;
		}

		public IPixCamera Camera
		{
			get
			{
				return camera;
			}
			set
			{
				camera = value;
			}
		}

		public override void LoadContent ()
		{
			base.LoadContent ();
		}

		public void PlaySound (string soundName, Vector3 position)
		{
			var soundInstance = sounds [soundName].CreateInstance ();
			if (soundInstance != null) {
				soundInstance.Play (false);
				soundInstance.Apply3D (position);
			}
		}

		public PixSoundInstance StartSound (string soundName, Vector3 position, bool loop)
		{
			// The instance is started first and then positioned in 3D.
			var soundInstance = sounds [soundName].CreateInstance ();
			if (soundInstance != null) {
				soundInstance.Play (loop);
				soundInstance.Apply3D (position);
			}
			// May return null when CreateInstance yields no instance, so callers must check before
			// use.
			return soundInstance;
		}

		public override void Update (float secondsElapsed)
		{
			// Pause state is read before base.Update, so the camera and scene follow the state as
			// it stood at the start of the frame.
			var wasPaused = paused;
			base.Update (secondsElapsed);

			if (wasPaused)
				return;

			if (camera != null)
				camera.Update (secondsElapsed);

			if (scene != null)
				scene.Update (secondsElapsed);

		}

		public Vector3 Unproject (Vector3 source)
		{
			// Inverting view times projection maps normalized device coordinates back to world
			// space; throws NullReferenceException when Camera is null.
			var wvp = Matrix.Invert(Matrix.Multiply(Camera.GetViewMatrix(), Camera.GetProjectionMatrix()));
			// With ScreenWidth 800, X 400 becomes 0 and X 0 becomes -1. Y is negated because
			// screen Y grows downward, so Y 0 becomes 1.
			source.X = source.X / ScreenWidth * 2 - 1;
			source.Y = -(source.Y / ScreenHeight * 2 - 1);
			var result = Vector3.Transform(source, wvp);
			// rw is the homogeneous w of the transformed point, and dividing by it undoes the
			// perspective projection.
			float rw = source.X * wvp.M14 + source.Y * wvp.M24 + source.Z * wvp.M34 + wvp.M44;
			if (!WithinEpsilon(rw, 1.0f))
			{
				result = result / rw;
			}
			return result;
		}

		static bool WithinEpsilon (float a, float b)
		{
			var num = a - b;
			// The lower bound equals float.Epsilon negated, so only a near-exact match with 1
			// skips the division.
			return ((-1.401298E-45f <= num) && (num <= float.Epsilon));
		}

		public void RenderFullScreenQuad ()
		{
		}
			
		public override void Draw ()
		{
			// Render 3D scene
			gameHost.DrawLayer = PixGame3DLayers.Layer3D;

			ClearScreen (backgroundColor);

			gameHost.ClearScissorRectangle ();

			Draw3D ();

			// Render images (such as game objects, background, particles)
			gameHost.BeginDrawImages (true);
			DrawImages ();
			gameHost.EndDrawImages ();

			ClearDepth ();

			gameHost.ClearScissorRectangle ();

			// Render 2D layer
			gameHost.DrawLayer = PixGame3DLayers.Overlay;
			gameHost.BeginDrawImages (false);
			Draw2D ();
			if (MouseCursor != null)
				MouseCursor.Draw ();
			gameHost.EndDrawImages ();
		}

		public virtual void Draw2D ()
		{
			userInterface.Draw ();
		}

		public virtual void Draw3D ()
		{
            if (CurrentGameState != null) {
                CurrentGameState.Draw3D();
            }
            // Draw3D draws only a Pix3DScene and DrawImages only a non-3D PixPixelScene, so each
            // scene kind is drawn in exactly one pass.
            if (Scene != null && Scene is Pix3DScene) {
                Scene.Draw();
            }
		}

		public virtual void DrawImages ()
		{
			// 2D scene is not a game object, so it needs to be hanled here
			if (Scene is PixPixelScene && !(Scene is Pix3DScene)) {
				Scene.Draw (); 
			}

			// Then game objects and particle effects are drawn
			if (CurrentGameState != null) {
				CurrentGameState.DrawImages ();
			}
		}
	}
}
