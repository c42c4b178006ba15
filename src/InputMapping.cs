namespace PixelEngine
{
    /// <summary>
    /// What ButtonMapping and KeyMapping share: the repeat of a held mapping.
    /// </summary>
    public abstract class InputMapping : IInputMapping
    {
        private float heldSeconds = 0f;
        private int repeatFrame = -1;
        private bool repeated = false;

        public abstract bool IsDown(PixInputManager inputManager);
        public abstract bool WasPressed(PixInputManager inputManager);
        public abstract bool WasReleased(PixInputManager inputManager);

        /// <summary>
        /// WasPressed and WasClicked both ask in the same frame, so only the first call of a frame
        /// adds the time held; later calls in that frame give the same answer.
        /// </summary>
        public bool CheckRepeat(PixInputManager inputManager, float secondsElapsed)
        {
            if (repeatFrame == UnityEngine.Time.frameCount)
                return repeated;
            repeatFrame = UnityEngine.Time.frameCount;
            repeated = false;

            if (inputManager.RepeatDelay > 0f && IsDown(inputManager))
            {
                heldSeconds += secondsElapsed;
                if (heldSeconds >= inputManager.RepeatDelay)
                {
                    heldSeconds -= inputManager.RepeatDelay;
                    repeated = true;
                }
            }
            else
            {
                heldSeconds = 0f;
            }
            return repeated;
        }
    }
}
