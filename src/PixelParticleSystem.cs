/*
 * Draws particles as square blocks of drawPixelSize pixels, made from one 1×1 white image, through
 * an inner PixParticleSystem. The Emit and mask methods forward to that system. The mask methods
 * read pixel colours from a PixMask and spawn a particle for each visible pixel in that colour.
 * LogoParticleSystem scales mask pixels up to screen blocks. When DrawShadows is on, it draws a
 * translucent offset square under each active particle.
 */
using Microsoft.Xna.Framework;
using UnityEngine;

namespace PixelEngine {
	public class PixelParticleSystem : PixObject {
		PixImage pixelImage;
		protected int drawPixelSize;

		protected PixParticleSystem particleSystem;

		public PixelParticleSystem(int drawPixelSize, int initialParticleCount) {
			this.drawPixelSize = drawPixelSize;

			pixelImage = PixImageGen.CreateRectangleImage(1, 1, PixColor.White, PixColor.White);

			// The particle drawing size is drawPixelSize in both directions, so each particle
			// appears as a solid square.
			particleSystem = new PixParticleSystem(pixelImage, this.drawPixelSize, this.drawPixelSize, initialParticleCount);
		}

		public void AddParticleType(string name, PixParticleType particleType) {
			particleSystem.AddParticleType(name, particleType);
		}

		public PixParticleType GetParticleType(string name) {
			return particleSystem.GetParticleType(name);
		}

		public void Emit(string particleType, float x, float y, float dx, float dy, float depth, PixColor color) {
			particleSystem.Emit(particleType, x, y, dx, dy, depth, color);
		}

		public void Emit(string particleType, float x, float y, float depth, PixColor color) {
			// Same as the full overload with zero dx and dy.
			particleSystem.Emit(particleType, x, y, 0, 0, depth, color);
		}

		public void EmitFromMask(string particleType, float emitX, float emitY, float depth, PixMask mask, int imagePixelSize, int width, int height) {
			EmitFromMask(particleType, emitX, emitY, 0, 0, depth, mask, imagePixelSize, width, height);
		}

		public void EmitFromMask(string particleType, float emitX, float emitY, float dx, float dy, float depth, PixMask mask, int imagePixelSize, int width, int height) {
			// Samples every imagePixelSize-th pixel. The emit position is the emit point plus that
			// unscaled mask coordinate.
			for(int y = 0; y < height; y+= imagePixelSize) {
				for(int x = 0; x < width; x+= imagePixelSize) {

					// With MaskOffsetX 4, MaskOffsetY 2, MaskSpan 64, x 3 and y 1, the index is 7
					// + 3 * 64 = 199.
					int maskOffset = (x + mask.MaskOffsetX) + ((y + mask.MaskOffsetY) * mask.MaskSpan);

					PixColor maskColor = mask.MaskData[maskOffset];

					if (maskColor.A > 0) {
						Emit(particleType, emitX + x, emitY + y, dx, dy, depth, maskColor);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true only if the mask pixel had nonzero alpha and a particle was emitted.
		/// </summary>
		public bool EmitSingePixelFromMask(string particleType, int maskX, int maskY, float emitX, float emitY, float dx, float dy, float depth, PixMask mask) {

			int maskOffset = (maskX + mask.MaskOffsetX) + ((maskY + mask.MaskOffsetY) * mask.MaskSpan);

			PixColor maskColor = mask.MaskData[maskOffset];

			if (maskColor.A > 0) {
				Emit(particleType, emitX, emitY, dx, dy, depth, maskColor);
				return true;
			} 
			return false;
		}

		public void Clear() {
			particleSystem.Clear();
		}

		//Called once per update.
		public override void Update(float secondsElapsed) {
			particleSystem.Update(secondsElapsed);
		}

		public override void Draw() {
			particleSystem.Draw();
		}
	}

	public class LogoParticleSystem : PixelParticleSystem {
		bool drawShadows = false;
		public bool DrawShadows {
			get { return drawShadows; }
			set { drawShadows = value; }
		}

		PixDrawable shadowImage;

		public LogoParticleSystem(int drawPixelSize)
			: base(drawPixelSize, 1) {
			// The shadow is a drawPixelSize square of 25 % black, reused for every particle.
			shadowImage = new PixDrawable() {
				Image = PixImageGen.CreateRectangleImage(drawPixelSize, drawPixelSize, 
					new PixColor(0, 0, 0, 0.25f),
					new PixColor(0, 0, 0, 0.25f)),
				Depth = 0.6f,
			};
		}

		public void EmitParticles(string particleType, PixMask mask, int xOffset, int yOffset) {
			EmitParticles(particleType, mask, xOffset, yOffset, true, 1);
		}

		public void EmitParticles(string particleType, PixMask mask, int xOffset, int yOffset, bool clear, float emitProbability) {
			// Clearing first means each call replaces the particles already on screen.
			if (clear) Clear();

			for(int y = 0; y < mask.Image.Height; y++) {
				for(int x = 0; x < mask.Image.Width; x++) {
					// An emitProbability of 1 or more skips the random test, so every qualifying
					// pixel emits.
					if (emitProbability < 1 && PixGame.Random.Next() > emitProbability) continue;

					int maskOffset = (mask.MaskOffsetX + x) + ((mask.MaskOffsetY + y) * mask.MaskSpan);
					PixColor maskColor = mask.MaskData[maskOffset];

					// Only mask pixels with alpha above 50 become particles.
					if (maskColor.A > 50) {

						// Each image pixel maps to a drawPixelSize block; at size 4, pixel (3, 2)
						// lands 12, 8 from the offset.
						int posX = x * drawPixelSize;
						int posY = y * drawPixelSize;

						Emit(particleType, posX + xOffset, posY + yOffset, 0.5f, maskColor);
					}
				}
			}
		}

		public override void Draw() {
			if (drawShadows) {
				foreach(PixParticle particle in particleSystem.ActiveParticles) {
					// Offsets the shadow by 30 % of a block; at size 4 that is 1.2 pixels right
					// and down.
					shadowImage.X = particle.X + ((float)drawPixelSize * 0.3f);
					shadowImage.Y = particle.Y + ((float)drawPixelSize * 0.3f);
					// The shadow takes each particle's alpha, so it fades along with the particle.
					shadowImage.Color = new PixColor(1, 1, 1, particle.Alpha);
					shadowImage.Draw();
				}
			}

			base.Draw();
		}
	}
}
