namespace PixelEngine
{
	/// <summary>
	/// Runs every frame of a sequence step, with the seconds since the last frame.
	/// </summary>
	public delegate void UpdateAction(float secondsElapsed);

	/// <summary>
	/// Answers true when a sequence step is done before its StepLengthSeconds have passed.
	/// </summary>
	public delegate bool FinishCheck();

	/// <summary>
	/// Runs Steps in order: a step's StartAction when it begins, its UpdateAction every Update,
	/// and the next step once StepLengthSeconds have passed or its FinishCheck answers true. After
	/// the last step the sequence stops.
	/// </summary>
	public class ScriptedSequence
	{
		int currentStep = -1;
		float stepSecondsElapsed;

		public SequenceStep[] Steps { get; set; }

		public void Start()
		{
			BeginStep(0);
		}

		public void Update(float secondsElapsed)
		{
			if (currentStep < 0 || currentStep >= Steps.Length)
				return;

			SequenceStep step = Steps[currentStep];
			if (step.UpdateAction != null)
				step.UpdateAction(secondsElapsed);

			stepSecondsElapsed += secondsElapsed;
			if (stepSecondsElapsed >= step.StepLengthSeconds || (step.FinishCheck != null && step.FinishCheck()))
				BeginStep(currentStep + 1);
		}

		/// <summary>
		/// The StartAction runs last: it may stop the state that owns the sequence, or start it
		/// again, which restarts the sequence.
		/// </summary>
		void BeginStep(int index)
		{
			currentStep = index;
			stepSecondsElapsed = 0;
			if (index < Steps.Length && Steps[index].StartAction != null)
				Steps[index].StartAction();
		}
	}
}
