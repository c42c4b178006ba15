/*
 * Moves each particle by its velocity, then either pins it to the BaseY line once it reaches or
 * passes it, stopping it, or picks a fresh random velocity near DriftDX and DriftDY, spread by
 * DriftDelta. Because baseY starts at float.MaxValue, particles never settle unless BaseY is set.
 */
using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class DriftParticle : PixParticleType
    {
        private float driftDX;
        private float driftDY;
        private float driftDelta;
        private float baseY = float.MaxValue;

        public float DriftDX
        {
            get { return driftDX; }
            set { driftDX = value; }
        }

        public float DriftDY
        {
            get { return driftDY; }
            set { driftDY = value; }
        }

        public float DriftDelta
        {
            get { return driftDelta; }
            set { driftDelta = value; }
        }

        public float BaseY
        {
            get { return baseY; }
            set { baseY = value; }
        }

        public override void InitParticle(PixParticle particle)
        {
            base.InitParticle(particle);
        }

        /// <summary>
        /// Always returns true, so a drifting particle ends only through its Duration in
        /// PixParticle.Update. A settled particle stays at baseY with zero velocity on later
        /// frames.
        /// </summary>
        public override Boolean UpdateParticle(PixParticle particle, float secondsElapsed)
        {
            particle.X += particle.DX * secondsElapsed;
            particle.Y += particle.DY * secondsElapsed;

            if (particle.Y >= baseY)
            {
                particle.Y = baseY;
                particle.DX = particle.DY = 0f;
            }
            else
            {
                // The new velocity takes effect on the next frame. The first frame moves by the DX
                // and DY given to Emit.
                particle.DX = driftDX - driftDelta / 2f + driftDelta * PixGame.Random.Next(); ;
                particle.DY = driftDY - driftDelta / 2f + driftDelta * PixGame.Random.Next(); ;
            }

            return true;
        }
    }
}
