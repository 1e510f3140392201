/*
 * Defines the wizard's page model and three concrete pages. ContentPanel is a StackPanel that
 * supplies its own action buttons through GetButtons and never navigates itself: button clicks
 * only raise Continue, Cancel or Choice for whoever subscribed. The welcome page pairs a language
 * picker, which re-translates the page live, with a consent checkbox that gates its Continue
 * button; the uninstall pages confirm and finish removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Daybreak.Core;
using Daybreak.Gooey;
using fbt;

namespace Dawn.Gooey
{
    /// <summary>
    /// Carries the index of the option picked on a ChoiceContentPanel; the private setter keeps
    /// handlers from changing it.
    /// </summary>
    public class PanelChoiceArgs : EventArgs
    {
        public int Choice { get; private set; }

        public PanelChoiceArgs(int choice)
        {
            Choice = choice;
        }
    }

    /// <summary>
    /// Page of the UI, displaying text alongside action buttons
    /// </summary>
    public abstract class ContentPanel : StackPanel
    {
        public virtual string HelpCenterUri => @"https://support.northwind.example/rift/";

        public event EventHandler Continue;

        /// <summary>
        /// The null-conditional call makes raising Continue a no-op when nothing has subscribed.
        /// </summary>
        protected virtual void OnContinue() => Continue?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// The default is an empty list for pages without actions; overrides build their buttons
        /// and wire the Click handlers.
        /// </summary>
        public virtual List<SleekTextButton> GetButtons() => new List<SleekTextButton>();

        public abstract string AnalyticsWaterfallStep { get; }

        public abstract string AnalyticsProgressionType { get; }
    }

    /// <summary>
    /// Page of the UI, displaying text alongside a set of mutually-exclusive action buttons
    /// </summary>
    public abstract class ChoiceContentPanel : ContentPanel
    {
        /// <summary>
        /// Abstract, so every choice page must state which option is the default.
        /// </summary>
        public abstract int DefaultChoice { get; }

        public event EventHandler<PanelChoiceArgs> Choice;

        /// <summary>
        /// Wraps the picked index in PanelChoiceArgs and raises Choice; with no subscribers nothing
        /// happens.
        /// </summary>
        protected virtual void OnChoice(int choice) => Choice?.Invoke(this, new PanelChoiceArgs(choice));
    }

    public class UninstallConfirmContentPanel : ContentPanel
    {
        public event EventHandler Cancel;

        public UninstallConfirmContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Uninstall Link?", "Title text on the 'confirm you want to uninstall Link software and drivers' screen.")));
            Children.Add(new BodyTextBlock(fb.t("Are you sure you want to uninstall? This will remove all Link software and drivers, as well as any apps you’ve downloaded through the Link Store.", "Body text on the 'Uninstall Link?' confirmation screen.")));
        }

        /// <summary>
        /// Builds new buttons on every call, each with its own Click handler, so calling it twice
        /// gives two independent sets; Cancel comes first and is non-primary, and Uninstall raises
        /// Continue.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var cancelButton = new SleekTextButton { Text = L10n.Cancel, IsPrimary = false };
            cancelButton.Click += (sender, args) => OnCancel();
            var uninstallButton = new SleekTextButton { Text = OrphanStrings.Buttons.Uninstall };
            uninstallButton.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton>
            {
                cancelButton,
                uninstallButton,
            };
        }

        protected virtual void OnCancel() => Cancel?.Invoke(this, EventArgs.Empty);

        public override string AnalyticsWaterfallStep => "uninstall_welcome";

        public override string AnalyticsProgressionType => "auto";
    }

    public class UninstallFinishContentPanel : ContentPanel
    {
        public UninstallFinishContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Uninstall Complete", "Title text on the 'Link software and drivers have been uninstalled' screen, displayed immediately before the application quits.")));
        }

        /// <summary>
        /// The single Exit button raises Continue rather than closing anything, leaving the ending
        /// to the subscriber.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var exitButton = new SleekTextButton { Text = L10n.Exit };
            exitButton.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton>
            {
                exitButton,
            };
        }

        public override string AnalyticsWaterfallStep => "uninstall_complete";

        public override string AnalyticsProgressionType => "continue";
    }

    public class WelcomeContentPanel : ContentPanel
    {
        /// <summary>
        /// Binds the language picker to the supported locales, keeping the BCP 47 tag list and the
        /// label list in the same order so a picker index maps straight back to a tag.
        /// </summary>
        class LocaleController
        {
            public DawnComboBox LocalePicker { get; }

            public LocaleController()
            {
                LocalePicker = new DawnComboBox(Assets.AssetUri("language.png"));

                var localeBCP47 = Daybreak.i18n.Locales.Supported.ToList();
                // Item4 of each Locales.All entry is the picker label, so the label at index i
                // belongs to the tag at index i.
                var localeLabels = localeBCP47.Select(bcp47 => Daybreak.i18n.Locales.All[bcp47].Item4).ToList();
                // If the current locale is not in the supported list, IndexOf returns -1 and that
                // is passed on as the starting index.
                var selectedLocaleIndex = localeBCP47.IndexOf(Daybreak.i18n.Localisation.SelectedLocale);

                LocalePicker.Source = localeLabels;
                LocalePicker.SelectedIndex = selectedLocaleIndex;

                LocalePicker.SelectionChanged += (s, a) =>
                {
                    // Picking the third label, for example, sets the locale to the third supported
                    // tag.
                    Daybreak.i18n.Localisation.SetLocale(localeBCP47[LocalePicker.SelectedIndex]);
                };
            }
        }

        /// <summary>
        /// Kept as fields so UpdateStrings can rewrite their text after a language change.
        /// </summary>
        private readonly TitleTextBlock _titleBlock;
        private readonly BodyTextBlock _bodyBlock;
        private readonly SleekTextButton _continueButton;
        public event EventHandler LanguageChanged;

        public WelcomeContentPanel()
        {
            var wordmarkImage = new SleekImage(Assets.AssetUri("MetaLogo.png")) { UseLayoutRounding = true, HorizontalAlignment = HorizontalAlignment.Left};
            Children.Add(wordmarkImage);
            Children.Add(new SleekRule { Margin = new Thickness(0, 48, 0, 0) });

            var languageController = new LocaleController();
            // Subscribed after the controller's own handler, so with ordinary event ordering the
            // locale has already switched when UpdateStrings re-reads the strings; LanguageChanged
            // then tells subscribers the page was refreshed.
            languageController.LocalePicker.SelectionChanged += (s, a) =>
            {
                UpdateStrings();
                LanguageChanged?.Invoke(this, EventArgs.Empty);
            };
            languageController.LocalePicker.Margin = new Thickness(0, 24, 0, 42);
            Children.Add(languageController.LocalePicker);

            _titleBlock = new TitleTextBlock();
            Children.Add(_titleBlock);
            _bodyBlock = new BodyTextBlock(string.Empty)
            {
                MaxWidth = 430,
            };

            var checkBoxPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 0),
            };
            var checkBox = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 14, 12, 0),
                Style = CreateRoundedCheckBoxStyle(),
            };
            // These lambdas read _continueButton when they fire, not when created, so the field
            // only needs to be set before the user can tick the box; ticking enables Continue and
            // unticking disables it.
            checkBox.Checked += (sender, args) => _continueButton.IsEnabled = true;
            checkBox.Unchecked += (sender, args) => _continueButton.IsEnabled = false;
            checkBoxPanel.Children.Add(checkBox);
            checkBoxPanel.Children.Add(_bodyBlock);
            Children.Add(checkBoxPanel);
            // Starts disabled, so the user cannot continue until consent is ticked.
            _continueButton = new SleekTextButton { IsEnabled = false };
            _continueButton.Click += (sender, args) => OnContinue();
            // Fills the title, consent and button text the first time; the same method runs again
            // on every language change.
            UpdateStrings();
        }

        /// <summary>
        /// Replaces the checkbox's whole default template with a 16 by 16 rounded border holding a
        /// hidden check-mark path, so the box shows no content of its own.
        /// </summary>
        private static Style CreateRoundedCheckBoxStyle()
        {
            var style = new Style(typeof(CheckBox));
            var template = new ControlTemplate(typeof(CheckBox));
            var borderFactory = new FrameworkElementFactory(typeof(Border));
            // "checkBoxBorder" and "checkMark" are the TargetName values the trigger setters use;
            // renaming one side without the other breaks the template.
            borderFactory.Name = "checkBoxBorder";
            borderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(4));
            borderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            borderFactory.SetValue(Border.BorderBrushProperty, new SolidColorBrush(Color.FromRgb(0x50, 0x50, 0x50)));
            borderFactory.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromRgb(0x50, 0x50, 0x50)));
            borderFactory.SetValue(FrameworkElement.WidthProperty, 16.0);
            borderFactory.SetValue(FrameworkElement.HeightProperty, 16.0);
            
            var checkMarkPath = new FrameworkElementFactory(typeof(Path));
            checkMarkPath.Name = "checkMark";
            // Draws a two-segment tick through (1,6), (4,9) and (10,2).
            checkMarkPath.SetValue(Path.DataProperty, Geometry.Parse("M 1 6 L 4 9 L 10 2"));
            checkMarkPath.SetValue(Shape.StrokeProperty, new SolidColorBrush(Colors.White));
            checkMarkPath.SetValue(Shape.StrokeThicknessProperty, 2.0);
            checkMarkPath.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
            checkMarkPath.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            checkMarkPath.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            
            borderFactory.AppendChild(checkMarkPath);
            template.VisualTree = borderFactory;

            // Styles for checked state
            var checkedTrigger = new Trigger();
            // Only IsChecked true has a trigger; false and the indeterminate null state both keep
            // the unchecked look.
            checkedTrigger.Property = ToggleButton.IsCheckedProperty;
            checkedTrigger.Value = true;
            checkedTrigger.Setters.Add(new Setter(Border.BackgroundProperty, new SolidColorBrush(Colours.Blue), "checkBoxBorder"));
            checkedTrigger.Setters.Add(new Setter(Border.BorderBrushProperty, new SolidColorBrush(Colours.Blue), "checkBoxBorder"));
            checkedTrigger.Setters.Add(new Setter(Shape.StrokeProperty, new SolidColorBrush(Colors.White), "checkMark"));
            checkedTrigger.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Visible, "checkMark"));
            template.Triggers.Add(checkedTrigger);

            style.Setters.Add(new Setter(Control.TemplateProperty, template));
            return style;
        }

        /// <summary>
        /// Returns the same _continueButton instance every time, unlike the uninstall pages, so its
        /// enabled state carries across calls.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            return new List<SleekTextButton>
            {
                _continueButton,
            };
        }

        public override string AnalyticsWaterfallStep => "install_welcome";

        public override string AnalyticsProgressionType => "auto";

        /// <summary>
        /// Reassigns the title, consent and button text through fb.t, so it can run any number of
        /// times.
        /// </summary>
        void UpdateStrings()
        {
            _titleBlock.Text = fb.t("Welcome to Northwind Horizon Link", "Title text on the first screen displayed when starting the installer.");
            _continueButton.Text = fb.t("Continue", "Button label to advance to the next screen, on the first screen displayed when starting the installer.");
            // Each [text](n) token links to the Uri at index n, so (0) opens the first address and
            // (1) the second; the array order must match the tokens.
            _bodyBlock.SetLinkedText(fb.t_legal("I’ve read and agree to the Supplemental Northwind [Privacy Policy](0) and [Terms of Service](1).", "Body text on the Privacy Policy & Terms of Service screen. Text between brackets will be linkified; the (0) denotes the Privacy Policy link, (1) the ToS link. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)"), new[]
            {
                new Uri("https://www.northwind.example/legal/privacy-policy/"),
                new Uri("https://www.northwind.example/legal/supplemental-terms-of-service/"),
            });
        }
    }
}
