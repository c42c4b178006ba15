using Microsoft.Xna.Framework;

namespace PixelEngine
{
	/// <summary>
	/// The 3D camera that a 3D game hands PixGame3D; it is updated before the scene each frame.
	/// </summary>
	public interface IPixCamera
	{
		void Update(float secondsElapsed);
		Matrix GetViewMatrix();
		Matrix GetProjectionMatrix();
	}
}
