using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A pooled particle. Its Type drives its motion, and Initialize resets the timing whenever the
    /// particle is reused from the pool.
    /// </summary>
    public class PixParticle : IInitializable
    {
        public float X;
        public float Y;
        public float DX;
        public float DY;
        public float Depth;
        public float Alpha
        {
            get
            {
                // Fades linearly over the particle's own Duration, clamped to 0, when its Type
                // fades. A particle with no duration stays fully opaque.
                return Type.Fade && Duration > 0f ? Math.Max(1f - elapsed / Duration, 0f) : 1f;
            }
        }
        public PixColor Color;
        public int CurrentFrame { get { return currentFrame; } }
        public float Elapsed { get { return elapsed; } }
        public PixParticleType Type;
        public float Duration;
        private float elapsed;
        private int currentFrame = 0;

        public void Initialize()
        {
            elapsed = 0f;
            currentFrame = 0;
        }

        public Boolean Update(float secondsElapsed)
        {
            // If the type's update returns false, the particle ends before its time advances.
            if (!Type.UpdateParticle(this, secondsElapsed))
                return false;

            elapsed += secondsElapsed;

            if (Duration > 0f && elapsed >= Duration)
                return false;

            if (Type.Frames != null && Duration > 0f)
            {
                // The frame index scales with progress through Duration. Example: 0.5 s into 1 s
                // with 8 frames gives frame 4. Because of the check above, this is always below
                // Frames.Length. A particle with no Duration stays on its first frame.
                currentFrame = (int)Math.Floor(elapsed / Duration * Type.Frames.Length);
            }

            return true;
        }
    }
}
