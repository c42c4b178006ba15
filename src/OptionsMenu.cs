/*
 * Shows option rows as the menu's children and keeps the selected row highlighted; UpdateBindings
 * asks each row to reread its bound value.
 */
using System;
using System.Collections.Generic;

namespace PixelEngine
{
    public class OptionsMenu : UIMenu
    {
        public OptionsMenu()
        {
        }

        public OptionsMenu(List<OptionsMenuItem> menuItems)
        {
            SetMenuItems(menuItems);
        }

        public void SetMenuItems(List<OptionsMenuItem> menuItems)
        {
            // Replaces all rows; the list must hold at least one OptionsMenuItem, since the first
            // one is highlighted right after.
            Children.Clear();

            foreach (var item in menuItems)
            {
                Children.Add(item);
            }

            (Children[0] as OptionsMenuItem).Selected = true;
        }

        public void UpdateBindings()
        {
            foreach (OptionsMenuItem item in Children)
            {
                item.UpdateBinding();
            }
        }

        public override void SelectionChanged(int oldIndex, int newIndex, bool userInitiated)
        {
            base.SelectionChanged(oldIndex, newIndex, userInitiated);

            // Only user moves to a different row play the sound; the highlight then clears the old
            // row before setting the new one, so an unchanged index stays highlighted.
            if (userInitiated && oldIndex != newIndex)
            {
                PixGame.Instance.PlaySound("MenuMove");
            }

            (Children[oldIndex] as OptionsMenuItem).Selected = false;
            (Children[newIndex] as OptionsMenuItem).Selected = true;
        }

        public override bool HandleTouch(PixTouch touch)
        {
            if (touch.TouchState == EPixTouchState.Pressed)
            {
                var element = FindChildContainingPoint(touch.Position);

                if (element != null)
                {
                    // A press selects the touched row without the move sound, because
                    // userInitiated is false.
                    SelectIndex(children.IndexOf(element), false);
                }
            }

            return base.HandleTouch(
                touch
                );
        }
    }
}
