using System.Collections.Generic;

namespace PixelEngine
{
	/// <summary>
	/// Shows a body framed by a nine patch, with a row of DialogButtons under it, one for each
	/// input added.
	/// </summary>
	public class InputDialog: VerticalStack
	{
		private List<DialogInput> inputs = new List<DialogInput>();
		private HorizontalStack buttonRow;
		private int highlightedIndex = 0;

		public InputDialog(PixImage frameNinePatch, UIElement body)
		{
			HorizontalAlignment = EHorizontalAlignment.Center;
			VerticalAlignment = EVerticalAlignment.Center;
			Children.Add(new NinePatch(frameNinePatch)
			{
				HorizontalAlignment = EHorizontalAlignment.Stretch,
				Child = body
			});
			buttonRow = new HorizontalStack { HorizontalAlignment = EHorizontalAlignment.Center };
			Children.Add(buttonRow);
		}

		/// <summary>
		/// With directional input the first button starts highlighted.
		/// </summary>
		public void AddInput(DialogInput input)
		{
			DialogButton button = new DialogButton(input.Name, input.Text);
			if (PixGame.UseDirectionalInputInDialogs && inputs.Count == 0)
			{
				button.SetHighlighted(true);
			}
			inputs.Add(input);
			buttonRow.Children.Add(button);
		}

		/// <summary>
		/// An input is chosen when its name is clicked (touching its button presses that name). With
		/// PixGame.UseDirectionalInputInDialogs, MenuLeft and MenuRight also move the highlight
		/// between the buttons, wrapping, and MenuSelect chooses the highlighted input. One input is
		/// chosen at most, and the press is cleared so nothing else acts on it this frame.
		/// </summary>
		public override void HandleInput(PixInputManager inputManager)
		{
			base.HandleInput(inputManager);

			DialogInput chosen = null;
			if (PixGame.UseDirectionalInputInDialogs && inputs.Count > 0)
			{
				int next = highlightedIndex;
				if (inputManager.WasPressed("MenuRight"))
					next = (highlightedIndex + 1) % inputs.Count;
				else if (inputManager.WasPressed("MenuLeft"))
					next = (highlightedIndex + inputs.Count - 1) % inputs.Count;

				if (next != highlightedIndex)
				{
					(buttonRow.Children[highlightedIndex] as DialogButton).SetHighlighted(false);
					(buttonRow.Children[next] as DialogButton).SetHighlighted(true);
					highlightedIndex = next;
				}

				if (inputManager.WasClicked("MenuSelect"))
					chosen = inputs[highlightedIndex];
			}

			foreach (DialogInput input in inputs)
			{
				if (chosen == null && inputManager.WasClicked(input.Name))
					chosen = input;
			}

			if (chosen != null)
			{
				inputManager.ClearPressed();
				if (chosen.Action != null) chosen.Action();
			}
		}
	}
}
