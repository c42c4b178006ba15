/*
 * Plays named frame sequences from a sprite sheet and keeps a source rectangle pointing at the
 * current frame's cell. Sequences hold indices into the sheet, read left to right and wrapping to
 * the next row of cells; PlaySequence picks one and a start position, and Update advances a
 * fractional frame position by the sequence's speed, fires callbacks on frame changes and at the
 * end of non-looping runs, and can fall back to a saved revert sequence. Changes to the shown
 * frame go through UpdateSprite, which moves the cached rectangle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class PixAnimation
    {
        //Stores sequences listed by name
        Dictionary<string, PixAnimationSequence> sequences = new Dictionary<string, PixAnimationSequence>();

        //Stores sprite size
        PixImage spriteSheetImage;
        int spriteWidth;
        int spriteHeight;

        //Stores sprite position etc.
        float currentFloatFrame;
        int currentFrame;
        PixAnimationSequence currentSequence;
        PixAnimationSequence revertSequence;

        //Stores sub rectangle so we don't allocate a new one every frame
        Rectangle spriteSubRectangle;
        
        public int SpriteWidth
        {
            get { return spriteWidth; }
            set { spriteWidth = value; }
        }

        public int SpriteHeight
        {
            get { return spriteHeight; }
            set { spriteHeight = value; }
        }

        public PixImage SpriteSheetImage
        {
            get { return spriteSheetImage; }
            set { spriteSheetImage = value; }
        }

        //Properties
        public Rectangle SpriteSubRectangle
        {
            get { return spriteSubRectangle; }
        }

        public PixAnimationSequence CurrentSequence
        {
            get { return currentSequence; }
        }

        public float CurrentPosition
        {
            get { return currentFloatFrame; }
        }

        public int CurrentFrame
        {
            get { return currentFrame; }
        }

        //Constructor

        public PixAnimation(string imageName)
            : this(PixGame.Instance.GetImage(imageName))
        {
        }

        public PixAnimation(PixImage spriteSheet)
            : this(spriteSheet, spriteSheet.SpriteWidth, spriteSheet.SpriteHeight)
        {
        }

        public PixAnimation(PixImage spriteSheet, int spriteWidth, int spriteHeight)
        {
            this.spriteSheetImage = spriteSheet;

            // A sprite width of 0 makes the whole image a single frame, and the given height is
            // then ignored.
            if (spriteWidth == 0)
            {
                this.spriteWidth = spriteSheet.Width;
                this.spriteHeight = spriteSheet.Height;
            }
            else
            {
                this.spriteWidth = spriteWidth;
                this.spriteHeight = spriteHeight;
            }

            // Only the size is set here; UpdateSprite later moves X and Y for each frame.
            this.spriteSubRectangle.Width = this.spriteWidth;
            this.spriteSubRectangle.Height = this.spriteHeight;
        }

        public static Rectangle GetFrameRectangle(PixImage image, int spriteWidth, int spriteHeight, int frame)
        {
            // Cells are counted along one long strip that wraps at the image width; with a
            // 64-pixel-wide sheet, 16-pixel sprites and frame 5, the offset is 80, giving x 16 and
            // y one sprite height down.
            int framePixelOffset = frame * spriteWidth;

            return new Rectangle(framePixelOffset % image.Width, (framePixelOffset / image.Width) * spriteHeight, spriteWidth, spriteHeight);
        }

        public void AddSequence(PixAnimationSequence sequence)
        {
            // A sequence with an existing name replaces the old one.
            sequences[sequence.Name] = sequence;

            //If there's no sequence playing, play whatever they just added!
            if (currentSequence == null)
            {
                // The first added sequence starts at once, at whatever frame index is current,
                // which is 0 on a new animation.
                currentSequence = sequence;
                UpdateSprite();
            }
        }

        public void AddMirroredSequence(string name, string srcName)
        {
            // The source name must already be added, or the dictionary lookup throws.
            PixAnimationSequence srcSequence = sequences[srcName];
            PixAnimationSequence sequence = srcSequence.ShallowCopy();
            sequence.Name = name;
            sequence.FlipHorizontally = true;
            AddSequence(sequence);
        }

        public void AddSequence(string name, int[] frames, float animationSpeed, bool loop)
        {
            AddSequence(name, frames, animationSpeed, loop, null);
        }

        public void AddSequence(string name, int[] frames, float animationSpeed, bool loop, System.Action frameSwitchAction)
        {
            var sequence = new PixAnimationSequence(name, frames, animationSpeed, loop, frameSwitchAction);
            AddSequence(sequence);
        }

        //Getter
        public PixAnimationSequence GetSequence(string name)
        {
            return sequences[name];
        }

        public Rectangle GetFrameRectangle(string sequenceName, int frame)
        {
            int framePixelOffset = GetSequence(sequenceName).Frames[frame] * spriteWidth;

            return new Rectangle(framePixelOffset % spriteSheetImage.Width, (framePixelOffset / spriteSheetImage.Width) * spriteHeight, spriteWidth, spriteHeight);
        }

        //Methods
        public void PlaySequence(string name)
        {
            PlaySequence(name, 0.0f, false);
        }

        public void PlaySequence(string name, float startPosition)
        {
            PlaySequence(name, startPosition, false);
        }

        public void PlaySequence(string name, float startPosition, bool revert)
        {
            PlaySequence(sequences[name], startPosition, revert);
        }

        public void PlaySequence(PixAnimationSequence sequence, float startPosition, bool revert)
        {
            // A revert target equal to the new sequence is dropped, and without revert any saved
            // target is cleared.
            if (revert && sequence == currentSequence) revert = false;

            if (revert)
            {
                revertSequence = currentSequence;
            }
            else
            {
                revertSequence = null;
            }

            currentSequence = sequence;
            // The start is wrapped into the sequence; with 4 frames, 5.5 becomes 1.5 and frame 1
            // shows.
            currentFloatFrame = startPosition % currentSequence.Frames.Length;

            currentFrame = (int)Math.Floor(currentFloatFrame);
            // The frame action fires for the starting frame as well as later switches.
            if (sequence.FrameSwitchAction != null) sequence.FrameSwitchAction();

            UpdateSprite();
        }

        public void ClearRevertSequence()
        {
            revertSequence = null;
        }

        public void SetFrame(int frame)
        {
            // The frame is an index into the current sequence's list, not a sheet cell.
            currentFloatFrame = currentFrame = frame;

            UpdateSprite();
        }

        public void RandomizeFrame()
        {
            currentFloatFrame = PixGame.Random.Next() * currentSequence.Frames.Length;

            currentFrame = (int)Math.Floor(currentFloatFrame);

            UpdateSprite();
        }

        public void RandomizeFrameLocked()
        {
            // Picks a whole index from 0 to the frame count minus 1, keeping the fractional part
            // at zero.
            currentFrame = PixGame.Random.Next(currentSequence.Frames.Length);
            currentFloatFrame = currentFrame;

            UpdateSprite();
        }

        //Incriments the frame once, adds it to the sprite subrectangle
        public void IncrementFrame()
        {
            currentFloatFrame++;
            // A zero-time update then handles the new whole frame, wrapping and callbacks
            // included.
            Update(0.0f);
        }

        public void Update(float secondsElapsed)
        {
            currentFloatFrame += currentSequence.AnimationSpeed * secondsElapsed;

            // Only non-looping runs can pass the end; the finish action fires, then either the
            // revert sequence starts from 0 or the position holds at the last frame.
            if (!currentSequence.Loop && currentFloatFrame >= currentSequence.Frames.Length)
            {
                //Preform the finish action
                if (currentSequence.FinishAction != null)
                {
                    currentSequence.FinishAction();
                }

                //If there's a revert sequence, display that!
                if (revertSequence != null)
                {
                    PlaySequence(revertSequence, 0.0f, false);
                    revertSequence = null;
                }
                else
                {
                    currentFloatFrame = currentSequence.Frames.Length - 1;
                }
            }
            else
            {
                // Several frames passed in one update still give one switch and one
                // FrameSwitchAction call. With 4 looping frames, 3.8 plus 0.5 is 4.3, so frame 0
                // shows and the position wraps to 0.3.
                int newFrame = (int)Math.Floor(currentFloatFrame);

                if (currentFrame != newFrame)
                {
                    if (currentSequence.Loop || newFrame < currentSequence.Frames.Length)
                    {
                        currentFrame = newFrame % currentSequence.Frames.Length;

                        if (currentSequence.FrameSwitchAction != null) currentSequence.FrameSwitchAction();

                        UpdateSprite();
                    }
                }

                currentFloatFrame = currentFloatFrame % currentSequence.Frames.Length;
            }
        }

        void UpdateSprite()
        {
            // Same layout as the static GetFrameRectangle, but the sheet cell comes from the
            // sequence's frame list and the cached rectangle is reused.
            int framePixelOffset = currentSequence.Frames[currentFrame] * spriteWidth;

            spriteSubRectangle.X = framePixelOffset % spriteSheetImage.Width;
            spriteSubRectangle.Y = (framePixelOffset / spriteSheetImage.Width) * spriteHeight;
        }
    }
}
