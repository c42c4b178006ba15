using System;

namespace PixelEngine
{
	/// <summary>
	/// One state of the game, such as a logo, a title or a level. PixGame starts and stops states,
	/// updates the current one and lets it draw around the scene. A state left with a transition
	/// is kept by PixGame after BeginTransition until UpdateTransitionInternal reports that the
	/// TransitionSeconds of the state PixGame switched to have passed.
	/// </summary>
	public class PixGameState
	{
		float transitionSecondsElapsed;

		public string Name { get; set; }
		public bool DrawScene { get; set; }
		public bool Suspended { get; set; }
		public Action ResumeAction { get; set; }
		public bool UpdateWhenPaused { get; set; }
		public float TransitionSeconds { get; set; }

		public PixGameState()
		{
			DrawScene = true;
		}

		public virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		/// <summary>
		/// Called instead of Start when the state becomes current again without a restart, as
		/// when PopGameState returns to a state that was suspended.
		/// </summary>
		public virtual void Resume()
		{
		}

		public virtual void Update(float secondsElapsed)
		{
		}

		public virtual void DrawImages()
		{
		}

		public virtual void DrawImmediate()
		{
		}

		public virtual void PostDraw()
		{
		}

		public virtual void Draw3D()
		{
		}

		public void BeginTransition()
		{
			transitionSecondsElapsed = 0;
		}

		/// <summary>
		/// True while the transition has lasted less than the current state's TransitionSeconds,
		/// by which PixGame decided to keep this state.
		/// </summary>
		public bool UpdateTransitionInternal(float secondsElapsed)
		{
			transitionSecondsElapsed += secondsElapsed;
			return transitionSecondsElapsed < PixGame.Instance.CurrentGameState.TransitionSeconds;
		}
	}
}
