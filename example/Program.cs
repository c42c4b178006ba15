using System;
using System.Linq;
using PixelEngine;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The smallest game: it loads the logo and its sounds.
	/// </summary>
	class LogoGame : PixGame2D
	{
		public LogoGame() : base(1280, 720)
		{
		}

		public override void LoadContent()
		{
			base.LoadContent();
			AddImage("BrarafenSoftware");
			AddSound("Static");
			AddSound("GlassBreak");
		}
	}

	/// <summary>
	/// Plays Unity's part: builds the host, starts the game and calls the host's Update at 60
	/// frames a second until the logo has handed over to the title state.
	/// </summary>
	static class Program
	{
		static int Main()
		{
			UnityHost host = new GameObject("PixelEngine").AddComponent<UnityHost>();
			PixGame game = new LogoGame();
			game.SetGameHost(host);
			game.Run();
			PixGame.InputManager.AddDefaultMappings();
			game.AddGameState("Logo", new BrarafenLogoState("Title", 10));
			game.AddGameState("Title", new UIGameState());
			game.SetGameState("Logo");
			for (int frame = 0; game.CurrentGameStateName != "Title"; frame++)
			{
				PlayerLoop.BeginFrame(1 / 60f);
				host.Update();
				if (frame % 60 == 0 || game.CurrentGameStateName == "Title")
				{
					Console.WriteLine("{0,5:F2} s  {1,-5}  meshes {2}, quads {3}, textures {4}", frame / 60f, game.CurrentGameStateName,
						Graphics.Drawn.Count, Graphics.Drawn.Sum(mesh => mesh.Vertices.Length) / 4, Graphics.Drawn.Select(mesh => mesh.Texture).Distinct().Count());
				}
			}
			return 0;
		}
	}
}
