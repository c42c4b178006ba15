/*
 * Builds option menu rows: each row shows a name on the left and a value text in a right-aligned
 * greedy stack, and subclasses bind that value to a named property of some object through
 * reflection. A bound row reads the property in UpdateBinding to set its text, writes it in
 * SetValue and then rereads it, and changes it in HandleInput on menu clicks. The base
 * UpdateBinding flags the user interface for a new layout, since the value text can change width.
 */
using System;

namespace PixelEngine
{
    public class OptionsMenuItem : HorizontalStack
    {
        protected HorizontalStack valueStack;
        protected TextBlock nameTextBlock;
        protected OptionsMenuValueText valueText;

        public OptionsMenuValueText ValueText { get { return valueText; } }

        public static PixColor ItemHighlightColor = new PixColor(255, 255, 0, 255);
        public static PixColor TextColor = new PixColor(255, 255, 255, 255);
        /// <summary>
        /// Read once when the type is first used, so PixGame.Instance must already exist by then.
        /// </summary>
        public static PixFont Font = PixGame.Instance.DefaultFont;

        /// <summary>
        /// Write-only: it recolors the name text, and on touch-only games it does nothing.
        /// </summary>
        public bool Selected
        {
            set
            {
                if (!PixGame.IsTouchOnly)
                {
                    nameTextBlock.TextColor = value == true ? ItemHighlightColor : TextColor;
                }
            }
        }

        public OptionsMenuItem(string name, bool isTouchable)
        {
            HorizontalAlignment = EHorizontalAlignment.Stretch;
            VerticalPadding = PixGame.PixelScale;

            nameTextBlock = new TextBlock(name);
            nameTextBlock.TextColor = TextColor;
            nameTextBlock.Font = Font;
            nameTextBlock.HorizontalPadding = PixGame.PixelScale * 10;
            nameTextBlock.VerticalAlignment = EVerticalAlignment.Center;

            Children.Add(nameTextBlock);

            valueStack = new HorizontalStack();
            valueStack.HorizontalAlignment = EHorizontalAlignment.Right;
            valueStack.VerticalAlignment = EVerticalAlignment.Center;
            valueStack.Greedy = true;

            Children.Add(valueStack);

            valueText = new OptionsMenuValueText(isTouchable);
            valueText.HorizontalAlignment = EHorizontalAlignment.Center;
            valueText.VerticalAlignment = EVerticalAlignment.Center;

            valueStack.Children.Add(valueText);
        }

        public virtual void UpdateBinding()
        {
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }
    }

    public class ActionOptionsMenuItem : OptionsMenuItem
    {
        System.Action action;

        public ActionOptionsMenuItem(string text, System.Action action)
            : base(text, true)
        {
            this.action = action;
        }
        public override void HandleInput(PixInputManager inputManager)
        {
 	        base.HandleInput(inputManager);

            if (inputManager.WasClicked("MenuSelect"))
            {
                action();
            }
        }
    }

    public class EnumerationOptionsMenuItem : OptionsMenuItem
    {
        object srcObject;
        string property;

        string[] values;

        public EnumerationOptionsMenuItem(string name, object srcObject, string property, string[] values)
            : base(name, true)
        {
            this.srcObject = srcObject;
            this.property = property;
            this.values = values;

            // Called here so the value text is set as soon as the row is built.
            UpdateBinding();
        }

        public int GetValue()
        {
            // Reads the property by name and unboxes it as an int, which is then an index into
            // values; a missing property or a non-int value throws.
            return (int)srcObject.GetType().GetProperty(property).GetValue(srcObject, null);
        }

        public void SetValue(int value)
        {
            srcObject.GetType().GetProperty(property).SetValue(srcObject, value, null);

            UpdateBinding();
        }

        public override void UpdateBinding()
        {
            base.UpdateBinding();

            // A stored value outside 0 to values.Length - 1 throws here, including during the
            // constructor.
            ValueText.Text = values[GetValue()];
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            base.HandleInput(inputManager);

            int value;

            // Right or select steps forward and left steps back, both wrapping; with three values,
            // 2 goes to 0 and 0 goes to 2. Right is checked first, so it wins if both come in one
            // frame.
            if (inputManager.WasClicked("MenuRight") || inputManager.WasClicked("MenuSelect"))
            {
                PixGame.Instance.PlaySound("MenuSelect");

                value = GetValue() + 1;

                if (value == values.Length) value = 0;

                SetValue(value);
            }
            else if (inputManager.WasClicked("MenuLeft"))
            {
                PixGame.Instance.PlaySound("MenuSelect");

                value = GetValue() - 1;

                if (value < 0) value = values.Length - 1;

                SetValue(value);
            }
        }
    }

    public class BooleanOptionsMenuItem : OptionsMenuItem
    {
        object srcObject;
        string property;

        bool invert;

        string text1;
        string text2;

        public BooleanOptionsMenuItem(string name, object srcObject, string property, string text1, string text2, bool invert)
            : base(name, true)
        {
            this.srcObject = srcObject;
            this.property = property;
            this.text1 = text1;
            this.text2 = text2;
            this.invert = invert;

            UpdateBinding();
        }

        public bool GetValue()
        {
            // The property must hold a bool; it is stored as is, and invert only changes which
            // text shows.
            return (bool)srcObject.GetType().GetProperty(property).GetValue(srcObject, null);
        }

        public void SetValue(bool value)
        {
            srcObject.GetType().GetProperty(property).SetValue(srcObject, value, null);

            UpdateBinding();
        }

        public override void UpdateBinding()
        {
            base.UpdateBinding();

            bool value = GetValue();

            if (invert)
            {
                value = !value;
            }

            // text1 shows for false and text2 for true, after the optional invert; with invert
            // set, a true property shows text1.
            if (value)
            {
                ValueText.Text = text2;
            }
            else
            {
                ValueText.Text = text1;
            }
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            base.HandleInput(inputManager);

            // Any of the three menu keys toggles the stored value, so left and right do the same
            // thing here.
            if (inputManager.WasClicked("MenuLeft") || inputManager.WasClicked("MenuRight") || inputManager.WasClicked("MenuSelect"))
            {
                PixGame.Instance.PlaySound("MenuSelect");
                SetValue(!GetValue());
            }
        }
    }
}
