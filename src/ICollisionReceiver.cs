namespace PixelEngine
{
	/// <summary>
	/// An object that is told when another object hits it (PixScene2D.AccumulateIntersectionCenter).
	/// </summary>
	public interface ICollisionReceiver
	{
		void Collide(PixCollidableObject entity);
	}
}
