/*
 * Lays out the wizard's action buttons in a right-aligned horizontal row at the bottom of a page.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    /// <summary>
    /// Container for the buttons displayed in the install wizard
    /// </summary>
    class DawnButtonPanel : StackPanel
    {
        /// <summary>
        /// Write-only: assigning a list replaces every existing child, so earlier buttons never
        /// linger; a null list throws when enumerated.
        /// </summary>
        public List<SleekTextButton> Buttons
        {
            set
            {
                Children.Clear();
                foreach (var child in value)
                {
                    Children.Add(child);
                }
            }
        }

        public DawnButtonPanel()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Bottom;
            Margin = new Thickness(0, 0, 12, 18);
        }
    }
}
