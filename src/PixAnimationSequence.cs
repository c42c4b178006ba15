using System;

namespace PixelEngine
{
    /// <summary>
    /// A named run of sprite sheet frames played at AnimationSpeed frames per second. A looping
    /// sequence wraps; one that does not holds its last frame and runs FinishAction.
    /// </summary>
    public class PixAnimationSequence
    {
        public string Name { get; set; }
        public int[] Frames { get; set; }
        public float AnimationSpeed { get; set; }
        public bool Loop { get; set; }
        public bool FlipHorizontally { get; set; }
        public Action FrameSwitchAction { get; set; }
        public Action FinishAction { get; set; }

        public PixAnimationSequence(string name, int[] frames, float animationSpeed, bool loop, Action frameSwitchAction)
        {
            Name = name;
            Frames = frames;
            AnimationSpeed = animationSpeed;
            Loop = loop;
            FrameSwitchAction = frameSwitchAction;
        }

        /// <summary>
        /// The copy shares the Frames array with this sequence.
        /// </summary>
        public PixAnimationSequence ShallowCopy()
        {
            return (PixAnimationSequence)MemberwiseClone();
        }
    }
}
