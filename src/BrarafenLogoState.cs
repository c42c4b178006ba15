/*
 * Plays a skippable logo intro: the constructor builds a full-screen black overlay, a full-screen
 * "Interrupt" button and a particle copy of the "BrarafenSoftware" image, then scripts four timed
 * steps. Start adds the particle system to the game and starts the sequence. Stop removes the
 * particle system again. Each Update advances the sequence, eases the overlay alpha toward its
 * target, and jumps to followState on a tap or initial input. Fade sets the target alpha and
 * speed. Update applies them frame by frame.
 */
using System;
using System.Linq;

namespace PixelEngine {
	public class BrarafenLogoState : UIGameState {
		/// <summary>
		/// Root element that stretches over the screen and holds the overlay and the skip button.
		/// </summary>
		Dock dock;
		UIElement fadeOverlay;

		/// <summary>
		/// Alpha units per second; the overlay moves this much per second of elapsed time.
		/// </summary>
		float fadeSpeed;
		float desiredOverlayAlpha;
		float currentOverlayAlpha;

		/// <summary>
		/// Name passed to SetGameState when the sequence ends or the player skips.
		/// </summary>
		string followState;

		ScriptedSequence sequence;

		LogoParticleSystem logoParticleSystem;
		StaticParticle staticParticle;

		/// <summary>
		/// Set only by the second sequence step, so it stays null if the player skips before then.
		/// </summary>
		PixSoundInstance staticSound;

		public BrarafenLogoState(string followState, int scale) {
			this.followState = followState;

			DrawScene = true;

			dock = new Dock();
			dock.HorizontalAlignment = EHorizontalAlignment.Stretch;
			dock.VerticalAlignment = EVerticalAlignment.Stretch;
			Element = dock;

			fadeOverlay = new UIElement();
			fadeOverlay.Width = PixGame.Instance.ScreenWidth;
			fadeOverlay.Height = PixGame.Instance.ScreenHeight;
			fadeOverlay.HorizontalAlignment = EHorizontalAlignment.Center;
			fadeOverlay.VerticalAlignment = EVerticalAlignment.Center;

			dock.Children.Add(fadeOverlay);

			fadeSpeed = 0.6f;

			//Adding a full screen button to allow skipping the logo.
			dock.Children.Add(
				new TouchButton("Interrupt")
				{
					HorizontalAlignment = EHorizontalAlignment.Stretch,
					VerticalAlignment = EVerticalAlignment.Stretch,
				});

			//**********************************
			//BRARAFEN LOGO
			//**********************************
			PixImage logoImage = PixGame.Instance.GetImage("BrarafenSoftware");
			PixMask logoMask = new PixMask(logoImage);

			int size = scale; 

			// Centres the scaled logo; a 320-pixel screen with a 100-pixel logo at scale 2 gives
			// (320 - 200) / 2 = 60.
			int xOffset = (PixGame.Instance.ScreenWidth - (logoImage.Width * size)) / 2;
			int yOffset = (PixGame.Instance.ScreenHeight - (logoImage.Height * size)) / 2;

			logoParticleSystem = new LogoParticleSystem(size);
			logoParticleSystem.DrawShadows = false;

			// Kept in a field so the second step can raise its Displacement after the particles
			// already exist.
			staticParticle = new StaticParticle() {
				Displacement = 0
			};

			logoParticleSystem.AddParticleType("Static", staticParticle);

			// BaseY is the bottom edge of the drawn logo.
			logoParticleSystem.AddParticleType("LogoFade", new SimplePhysicsParticle() {
				Duration = 4f,
				DurationRand = 1f,
				DX = 0, DY = size * -30,
				VelocityRand = size * 30,
				Gravity = size * 40,
				BaseY = yOffset + logoImage.Height * size,
				Fade = true,
			});

			//****************************
			//SEQUENCE
			//****************************
			sequence = new ScriptedSequence() {
				Steps = new SequenceStep[] {
					new SequenceStep() {
						// Fade(1, 0, 1.2f) starts the overlay fully black and clears it in about 1
						// / 1.2 ≈ 0.83 s while the logo is already emitted beneath it.
						StepLengthSeconds = 2, //fade in the logo made of particles
						StartAction = () => {
							Fade(1, 0, 1.2f);
							logoParticleSystem.EmitParticles("Static", logoMask, xOffset, yOffset);
						}
					},
					new SequenceStep() {
						StepLengthSeconds = 2, //jitter the logo and play static sound
						StartAction = () => {
							// Static particles re-roll their position each update, so this makes
							// the logo jitter by up to about size * 2 pixels.
							staticParticle.Displacement = size * 2;
							staticSound = PixGame.Instance.StartSound("Static", true);
						}
					},
					new SequenceStep() {
						StepLengthSeconds = 5, //fade out logo in shards
						StartAction = () => {
							// Relies on step two having run first, since that step creates
							// staticSound.
							staticSound.Stop();
							PixGame.Instance.PlaySound("GlassBreak");
							// Clear is true, so the static logo is replaced by shard particles
							// spawned for only some pixels, at probability 0.6.
							logoParticleSystem.EmitParticles("LogoFade", logoMask, xOffset, yOffset, true, 0.6f);
						}
					},
					new SequenceStep() {
						StepLengthSeconds =  0, //switch to next state
						StartAction = () => { PixGame.Instance.SetGameState(followState); }
					},
				}
			};
		}

		public override void Start() {
			base.Start();

			// Switched back off in Stop, so it holds only while this state is active.
			PixGame.SuppressDepthSort = true;
			PixGame.Instance.AddObject(logoParticleSystem);

			sequence.Start();
		}

		//fade with a specific initial alpha and set new desired alpha and speed
		public void Fade(float fromAlpha, float toAlpha, float speed) {
			currentOverlayAlpha = fromAlpha;
			desiredOverlayAlpha = toAlpha;
			fadeSpeed = speed;
		}

		//fade from the current alpha rather than a specific one
		public void Fade(float toAlpha, float speed) {
			desiredOverlayAlpha = toAlpha;
			fadeSpeed = speed;
		}

		public override void Update(float secondsElapsed) {
			base.Update(secondsElapsed);

			sequence.Update(secondsElapsed);

			// Snaps to the target once within 0.01 so the alpha settles exactly. Otherwise it
			// steps toward it: from 0.5 toward 0 at speed 1.2 and 0.1 s elapsed it becomes 0.38.
			if (Math.Abs(currentOverlayAlpha - desiredOverlayAlpha) < 0.01f) {
				currentOverlayAlpha = desiredOverlayAlpha;
			} else {
				if (currentOverlayAlpha < desiredOverlayAlpha) {
					currentOverlayAlpha = Math.Min(currentOverlayAlpha + fadeSpeed * secondsElapsed, desiredOverlayAlpha);
				} else {
					currentOverlayAlpha = Math.Max(currentOverlayAlpha - fadeSpeed * secondsElapsed, desiredOverlayAlpha);
				}
			}

			fadeOverlay.BackgroundColor = new PixColor(0, 0, 0, currentOverlayAlpha);

			// Skips the rest of the sequence. The sound is stopped only if it was started, and
			// pressed input is cleared before the state change.
			if (PixGame.InputManager.WasReleased("Interrupt") || PixGame.InputManager.GetInitialInput(true, false)) {
				if (staticSound != null) staticSound.Stop();
				PixGame.InputManager.ClearPressed();
				PixGame.Instance.SetGameState(followState);
			}
		}

		public override void Stop() {
			base.Stop();
			PixGame.SuppressDepthSort = false;

			PixGame.Instance.RemoveObject(logoParticleSystem);
		}
	}
}
