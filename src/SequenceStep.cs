/*
 * Holds the settings of one step: a start callback, a length in seconds that defaults to zero, and
 * finish-check and update delegates, all left null until set. This class only stores them and
 * never calls them.
 */
using System;

namespace PixelEngine
{
	public class SequenceStep
	{
		private Action startAction;
		private FinishCheck finishCheck;
		private UpdateAction updateAction;

		private float stepLengthSeconds = 0;

		public Action StartAction
		{
			get { return startAction; }
			set { startAction = value; }
		}

		public float StepLengthSeconds
		{
			get { return stepLengthSeconds; }
			set { this.stepLengthSeconds = value; }
		}

		public FinishCheck FinishCheck
		{
			get { return finishCheck; }
			set { finishCheck = value; }
		}

		public UpdateAction UpdateAction
		{
			get { return updateAction; }
			set { updateAction = value; }
		}

		public SequenceStep()
		{

		}
	}
}
