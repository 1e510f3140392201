/*
 * The framework's plain WPF controls that the wizard's pages are built from: buttons, title and
 * body text (body text may carry [label](n) links), an image, a thin rule, and the shared colour
 * and font.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Daybreak.Gooey
{
    public static class Colours
    {
        public static readonly Color Black4 = Color.FromRgb(0x1C, 0x1E, 0x20);
        public static readonly Color Blue = Color.FromRgb(0x00, 0x64, 0xE0);
    }

    public static class Assets
    {
        public static readonly FontFamily RegularFontFamily = new FontFamily("Segoe UI");
    }

    public class SleekTextButton : Button
    {
        public SleekTextButton()
        {
            IsPrimary = true;
            MinWidth = 96;
            Padding = new Thickness(16, 8, 16, 8);
            Margin = new Thickness(12, 0, 0, 0);
            FontFamily = Assets.RegularFontFamily;
            FontSize = 14.0;
        }

        public string Text
        {
            get => Content as string;
            set => Content = value;
        }

        /// <summary>
        /// A primary button is filled blue; a secondary one is outlined.
        /// </summary>
        public bool IsPrimary
        {
            set
            {
                Background = value ? new SolidColorBrush(Colours.Blue) : Brushes.Transparent;
                Foreground = value ? Brushes.White : new SolidColorBrush(Colours.Black4);
            }
        }
    }

    public class TitleTextBlock : TextBlock
    {
        public TitleTextBlock(string text = "")
        {
            Text = text;
            FontFamily = Assets.RegularFontFamily;
            FontSize = 24.0;
            Foreground = new SolidColorBrush(Colours.Black4);
            TextWrapping = TextWrapping.Wrap;
            Margin = new Thickness(0, 0, 0, 12);
        }
    }

    public class BodyTextBlock : TextBlock
    {
        public BodyTextBlock(string text)
        {
            Text = text;
            FontFamily = Assets.RegularFontFamily;
            FontSize = 14.0;
            Foreground = new SolidColorBrush(Colours.Black4);
            TextWrapping = TextWrapping.Wrap;
            Margin = new Thickness(0, 12, 0, 12);
        }

        /// <summary>
        /// Replaces the text; each [label](n) token becomes a link to links[n] that opens in the
        /// browser.
        /// </summary>
        public void SetLinkedText(string text, Uri[] links)
        {
            Inlines.Clear();
            var end = 0;
            foreach (Match token in Regex.Matches(text, @"\[([^\]]*)\]\((\d+)\)"))
            {
                Inlines.Add(new Run(text.Substring(end, token.Index - end)));
                var link = new Hyperlink(new Run(token.Groups[1].Value)) { NavigateUri = links[int.Parse(token.Groups[2].Value)] };
                link.RequestNavigate += (sender, args) => Process.Start(args.Uri.AbsoluteUri);
                Inlines.Add(link);
                end = token.Index + token.Length;
            }
            Inlines.Add(new Run(text.Substring(end)));
        }
    }

    public class SleekImage : Image
    {
        public SleekImage(Uri source)
        {
            Source = new BitmapImage(source);
            Stretch = Stretch.None;
        }
    }

    public class SleekRule : Border
    {
        public SleekRule()
        {
            Height = 1;
            Background = new SolidColorBrush(Color.FromRgb(0xDD, 0xDD, 0xDD));
        }
    }
}
