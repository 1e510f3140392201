/*
 * The welcome page's language picker: an icon beside a drop-down of labels. SelectionChanged is a
 * plain event, so its handlers run in the order they subscribed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    public class DawnComboBox : StackPanel
    {
        private readonly ComboBox _comboBox = new ComboBox { MinWidth = 200, FontFamily = Daybreak.Gooey.Assets.RegularFontFamily };

        public event EventHandler SelectionChanged;

        public DawnComboBox(Uri icon)
        {
            Orientation = Orientation.Horizontal;
            Children.Add(new SleekImage(icon) { Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });
            Children.Add(_comboBox);
            _comboBox.SelectionChanged += (sender, args) => SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public List<string> Source
        {
            set => _comboBox.ItemsSource = value;
        }

        public int SelectedIndex
        {
            get => _comboBox.SelectedIndex;
            set => _comboBox.SelectedIndex = value;
        }
    }
}
