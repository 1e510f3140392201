/*
 * Gives the wizard access to its bundled resources: pack URIs for images compiled into the
 * application, extraction of embedded files to disk, and text and hyperlink styles shared across
 * pages.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Daybreak.Core;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    /// <summary>
    /// Accessors for application assets
    /// </summary>
    public static class Assets
    {
        public static Uri AssetUri(string filename)
        {
            // Builds an absolute pack URI, so "language.png" resolves to that file in the Assets
            // folder of the application's own resources.
            return new Uri(@"pack://application:,,,/Assets/" + filename);
        }

        /// <summary>
        /// Extracts the asset from the current assembly to the path
        /// </summary>
        /// <param name="destinationDir">The destination directory</param>
        /// <param name="assetName">The name of the asset</param>
        public static void ExtractAsset(string destinationDir, string assetName)
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, $@"Extracting asset '{assetName}'.");
            // FileMode.Create truncates an existing file of the same name, so extracting again
            // overwrites it, but only once the resource is found; the resource is looked up as
            // "Dawn.Assets." plus the asset name, so "x.dll" must be embedded as Dawn.Assets.x.dll.
            using (var asset = Assembly.GetExecutingAssembly().GetManifestResourceStream($@"Dawn.Assets.{assetName}") )
            {
                if (asset == null)
                {
                    return;
                }
                // Copies the whole resource stream; both streams are closed by the using blocks on
                // return.
                using (var assetFile = new FileStream(Path.Combine(destinationDir, assetName), FileMode.Create))
                {
                    asset.CopyTo(assetFile);
                }
            }
        }

        /// <summary>
        /// Each call builds a fresh Style, so a caller's copy is independent of every other page's.
        /// </summary>
        public static Style StatusTextStyle()
        {
            // BlockLineHeight with a LineHeight of 24 gives fixed 24-unit line spacing for the
            // 16-unit text regardless of font metrics.
            return new Style(typeof(TextBlock))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                    new Setter(TextBlock.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    new Setter(TextBlock.FontSizeProperty, 16.0),
                    new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 12)),
                    new Setter(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight),
                    new Setter(TextBlock.LineHeightProperty, 24.0),
                }
            };
        }

        public static Style HelpCenterStyle()
        {
            return new Style(typeof(Hyperlink))
            {
                Setters =
                {
                    new Setter(TextElement.FontSizeProperty, 16.0),
                    new Setter(TextElement.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                    new Setter(TextElement.FontWeightProperty, FontWeights.Normal),
                    new Setter(TextElement.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                }
            };
        }

        public static Style InstallSectionStyle()
        {
            return new Style(typeof(TextBlock))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                    new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    new Setter(TextBlock.FontSizeProperty, 12.0),
                    new Setter(TextBlock.FontWeightProperty, FontWeights.SemiBold),
                }
            };
        }
    }
}
