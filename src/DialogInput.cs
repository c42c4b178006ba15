using System;

namespace PixelEngine
{
    /// <summary>
    /// A choice of an InputDialog: the input name that chooses it (also its DialogButton's name),
    /// the text the button shows, and the action run when it is chosen.
    /// </summary>
    public class DialogInput
    {
        public string Name { get; private set; }
        public string Text { get; private set; }
        public Action Action { get; private set; }

        public DialogInput(string name, string text, Action action)
        {
            Name = name;
            Text = text;
            Action = action;
        }
    }
}
