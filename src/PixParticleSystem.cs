/*
 * Keeps a pool of particles, a table of named particle types, and the list of live particles drawn
 * from one sprite sheet. Emit takes a particle from the pool, fills it in, lets its type
 * initialise it and adds it to the live list. Update advances each live particle and returns
 * finished ones to the pool. Draw picks each particle's frame from the sheet and fades its colour
 * by its Alpha. Types must be added by name before Emit uses them.
 */
using System;
using System.Collections.Generic;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class PixParticleSystem : PixObject
    {
        private Dictionary<string, PixParticleType> particleTypes = new Dictionary<string, PixParticleType>();
        private PixImage spriteSheetImage;
        private int spriteWidth;
        private int spriteHeight;
        private ObjectPool<PixParticle> particlePool;
        private ThreadSafeList<PixParticle> activeParticles = new ThreadSafeList<PixParticle>();
        private Rectangle spriteSubRectangle;

        public ThreadSafeList<PixParticle> ActiveParticles
        {
            get { return activeParticles; }
        }
        
        public PixParticleSystem(PixImage spriteSheetImage, int spriteWidth, int spriteHeight, int initialSize)
        {
            this.spriteSheetImage = spriteSheetImage;
            this.spriteWidth = spriteWidth;
            this.spriteHeight = spriteHeight;
            spriteSubRectangle.Width = spriteWidth;
            spriteSubRectangle.Height = spriteHeight;
            particlePool = new ObjectPool<PixParticle>(initialSize);
        }

        /// <summary>
        /// Sets the type's back-reference to this system. A second type added under the same name
        /// replaces the first.
        /// </summary>
        public void AddParticleType(string name, PixParticleType particleType)
        {
            particleType.ParticleSystem = this;
            particleTypes[name] = particleType;
        }

        public PixParticleType GetParticleType(string name)
        {
            return particleTypes[name];
        }

        public PixParticle Emit(string particleType, float x, float y, float depth)
        {
            return Emit(particleType, x, y, 0f, 0f, depth, PixColor.White);
        }

        public PixParticle Emit(string particleType, float x, float y, float depth, PixColor color)
        {
            return Emit(particleType, x, y, 0f, 0f, depth, color);
        }

        /// <summary>
        /// Throws if no type was added under the name, because the dictionary indexer is used.
        /// Fields are set before InitParticle, so a type can override them.
        /// </summary>
        public PixParticle Emit(string particleType, float x, float y, float dx, float dy, float depth, PixColor color)
        {
            PixParticle particle = particlePool.ObtainObject();
            particle.Type = particleTypes[particleType];
            particle.X = x;
            particle.Y = y;
            particle.DX = dx;
            particle.DY = dy;
            particle.Depth = depth;
            particle.Color = color;
            particle.Type.InitParticle(particle);
            activeParticles.AddLast(particle);
            return particle;
        }

        public void Clear()
        {
            foreach (PixParticle particle in activeParticles)
            {
                activeParticles.Remove(particle);
                particlePool.ReleaseObject(particle);
            }
        }

        public override void Update(float secondsElapsed)
        {
            foreach (PixParticle particle in activeParticles)
            {
                // A particle whose Update returns false is taken off the live list and returned to
                // the pool, where Emit can reuse it.
                if (!particle.Update(secondsElapsed))
                {
                    activeParticles.Remove(particle);
                    particlePool.ReleaseObject(particle);
                }
            }
        }

        public override void Draw()
        {
            PixColor imageColor;
            int subX;
            foreach (PixParticle particle in activeParticles)
            {
                // The frame's sprite index times spriteWidth gives a pixel offset along the sheet,
                // read row by row. Wrapping by the sheet width gives the column, and the quotient
                // gives the row. Example: 16-pixel sprites, a 64-pixel-wide sheet and frame value
                // 5 give offset 80, so X is 16 and Y is one sprite height down.
                subX = particle.Type.Frames == null ? 0 : particle.Type.Frames[particle.CurrentFrame] * spriteWidth;
                spriteSubRectangle.X = subX % spriteSheetImage.Width;
                spriteSubRectangle.Y = (subX / spriteSheetImage.Width) * spriteHeight;

                imageColor = particle.Color;
                // The colour's alpha is scaled by the particle's fade. For example, 255 at Alpha
                // 0.5 becomes 127.
                imageColor.A = (byte)(imageColor.A * particle.Alpha);

                PixGame.Instance.Scene.DrawImage(spriteSheetImage, particle.X, particle.Y, particle.Depth, ref spriteSubRectangle, imageColor);
            }
        }
    }
}
