namespace PixelEngine
{
    /// <summary>
    /// Particles launched at (DX, DY) per second, each spread by up to VelocityRand, that fall
    /// with Gravity and come to rest once they reach BaseY.
    /// </summary>
    public class SimplePhysicsParticle : PixParticleType
    {
        private float dx;
        private float dy;
        private float velocityRand;
        private float gravity;
        /// <summary>
        /// The default float.MaxValue means that particles never land.
        /// </summary>
        private float baseY = float.MaxValue;

        public float DX
        {
            get { return dx; }
            set { dx = value; }
        }

        public float DY
        {
            get { return dy; }
            set { dy = value; }
        }

        public float VelocityRand
        {
            get { return velocityRand; }
            set { velocityRand = value; }
        }

        public float Gravity
        {
            get { return gravity; }
            set { gravity = value; }
        }

        public float BaseY
        {
            get { return baseY; }
            set { baseY = value; }
        }

        public override void InitParticle(PixParticle particle)
        {
            base.InitParticle(particle);
            // Centred on the launch speed, as DurationRand spreads the lifetime: DX ± VelocityRand/2.
            particle.DX = dx - velocityRand / 2f + velocityRand * PixGame.Random.Next();
            particle.DY = dy - velocityRand / 2f + velocityRand * PixGame.Random.Next();
        }

        public override bool UpdateParticle(PixParticle particle, float secondsElapsed)
        {
            particle.X += particle.DX * secondsElapsed;
            particle.Y += particle.DY * secondsElapsed;
            particle.DY += gravity * secondsElapsed;

            // Like DriftParticle, the particle stops for good on the floor.
            if (particle.Y >= baseY)
            {
                particle.Y = baseY;
                particle.DX = particle.DY = 0f;
            }

            return true;
        }
    }
}
