/*
 * Defines particle behaviours used by PixParticleSystem. The base type sets a randomised lifetime.
 * StaticParticle, CoalesceParticle and ImplodeParticle store each particle's spawn position in DX
 * and DY as an anchor. Each then recomputes X and Y from that anchor on every update. Their
 * InitParticle runs UpdateParticle once with zero elapsed time so the first frame is already
 * placed. All three set a 10000-second duration and turn fading off.
 */
using System;

namespace PixelEngine {
	public class PixParticleType {
		PixParticleSystem particleSystem;
		public PixParticleSystem ParticleSystem {
			get { return particleSystem; }
			internal set { particleSystem = value; }
		}

		int[] frames;
		public int[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		float duration;
		public float Duration {
			get { return duration; }
			set { duration = value; }
		}

		float durationRand;
		public float DurationRand {
			get { return durationRand; }
			set { durationRand = value; }
		}

		bool fade = true;
		public bool Fade {
			get { return fade; }
			set { fade = value; }
		}

		public virtual void InitParticle(PixParticle particle) {
			// Subtracts half of DurationRand, then adds Random.Next() scaled by DurationRand.
			particle.Duration = duration - (durationRand / 2) + (PixGame.Random.Next() * durationRand);
		}

		public virtual bool UpdateParticle(PixParticle particle, float secondsElapsed) {
			// The base type leaves the particle unchanged.
			return true;
		}
	}

	public class StaticParticle : PixParticleType {
		int displacement;
		public int Displacement {
			get { return displacement; }
			set { displacement = value; }
		}

		public StaticParticle() {
			this.Duration = 10000;
			this.Fade = false;
		}

		public override void InitParticle(PixParticle particle) {
			// DX and DY hold the anchor here rather than a velocity.
			particle.DX = particle.X;
			particle.DY = particle.Y;

			particle.Duration = this.Duration;
			UpdateParticle(particle, 0);
		}

		public override bool UpdateParticle(PixParticle particle, float secondsElapsed) {
			// Picks a fresh offset around the anchor on every update, so particles jitter instead
			// of drifting. The half is integer division, so a displacement of 5 subtracts 2.
			particle.X = particle.DX - (displacement/2) + PixGame.Random.Next(displacement);
			particle.Y = particle.DY - (displacement/2) + PixGame.Random.Next(displacement);
			return true;
		}
	}

	public class CoalesceParticle : PixParticleType {
		float coalesceTime = 4.0f;
		public float CoalesceTime {
			get { return coalesceTime; }
			set { coalesceTime = value; }
		}

		int startDisplacement = 0;
		public int StartDisplacement {
			get { return startDisplacement; }
			set { startDisplacement = value; }
		}

		float minDisplacementLerp = 1.0f;
		public float MinDisplacementLerp {
			get { return minDisplacementLerp; }
			set { minDisplacementLerp = value; }
		}

		public CoalesceParticle() {
			this.Duration = 10000;
			this.Fade = false;
		}

		public override void InitParticle(PixParticle particle) {
			particle.DX = particle.X;
			particle.DY = particle.Y;

			particle.Duration = this.Duration;
			UpdateParticle(particle, 0);
		}

		public override bool UpdateParticle(PixParticle particle, float secondsElapsed) {
			// Elapsed 1 s with CoalesceTime 4 gives 0.25. MinDisplacementLerp caps the value, so a
			// cap below 1 leaves some jitter that never settles.
			float lerp = Math.Min(particle.Elapsed / this.coalesceTime, this.minDisplacementLerp);

			// The scattered start point is re-rolled each update, so the jitter shrinks as lerp
			// rises toward the anchor.
			particle.X = PixUtil.Lerp(particle.DX - (StartDisplacement / 2) + PixGame.Random.Next(StartDisplacement), particle.DX, lerp);
			particle.Y = PixUtil.Lerp(particle.DY - (StartDisplacement / 2) + PixGame.Random.Next(StartDisplacement), particle.DY, lerp);

			return true;
		}
	}

	public class ImplodeParticle : PixParticleType {
		float implodeSeconds = 4.0f;
		public float ImplodeSeconds {
			get { return implodeSeconds; }
			set { implodeSeconds = value; }
		}

		float startScale = 0;
		public float StartScale {
			get { return startScale; }
			set { startScale = value; }
		}

		float minDisplacementLerp = 1.0f;
		public float MinDisplacementLerp {
			get { return minDisplacementLerp; }
			set { minDisplacementLerp = value; }
		}

		float centerX;
		public float CenterX {
			get { return centerX; }
			set { centerX = value; }
		}

		float centerY;
		public float CenterY {
			get { return centerY; }
			set { centerY = value; }
		}

		public ImplodeParticle() {
			this.Duration = 10000;
			this.Fade = false;
		}

		public override void InitParticle(PixParticle particle) {
			particle.DX = particle.X;
			particle.DY = particle.Y;

			particle.Duration = this.Duration;
			UpdateParticle(particle, 0);
		}

		public override bool UpdateParticle(PixParticle particle, float secondsElapsed) {
			// Progress of the pull from the scaled start point to the anchor, capped by
			// MinDisplacementLerp.
			float lerp = Math.Min(particle.Elapsed / this.implodeSeconds, this.minDisplacementLerp);

			// The start point is the anchor's offset from the center times StartScale; with the
			// default StartScale of 0 every particle starts at the center.
			particle.X = PixUtil.Lerp(centerX + (particle.DX - centerX) * startScale, particle.DX, lerp);
			// With centre 100, DX 140 and StartScale 0.5, the start point is 100 + 40 * 0.5 = 120.
			particle.Y = PixUtil.Lerp(centerY + (particle.DY - centerY) * startScale, particle.DY, lerp);

			return true;
		}
	}
}
