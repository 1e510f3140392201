/*
 * Translated strings through fb.t as the pages read them, and the safe call the checks and steps
 * run through.
 */
using System;
using System.Linq;
using Daybreak.Core;
using Daybreak.i18n;
using Dawn.Gooey;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dawn.Tests
{
    public class StringsTests
    {
        [Fact]
        public void SetLocaleRetranslatesEachLocaleAndUntranslatedStringsStayEnglish()
        {
            // The finally block puts en-US back even when an assertion fails, because the locale
            // is global state and the assembly attribute makes the tests run one after another.
            try
            {
                // Skip(1) leaves out the first supported locale; every other one must translate
                // the title and Cancel while Repair stays in English.
                foreach (var locale in Locales.Supported.Skip(1))
                {
                    Localisation.SetLocale(locale);
                    Assert.Equal(locale, Localisation.SelectedLocale);
                    Assert.NotEqual("Link Setup", OrphanStrings.WindowTitle);
                    Assert.NotEqual("Cancel", L10n.Cancel);
                    Assert.Equal("Repair", OrphanStrings.Buttons.Repair);
                    Assert.NotNull(Locales.All[locale].Item4);
                }
                // An exact French title shows the right table was loaded, not merely a different
                // string.
                Localisation.SetLocale("fr-FR");
                Assert.Equal("Installation de Link", OrphanStrings.WindowTitle);
            }
            finally
            {
                Localisation.SetLocale("en-US");
            }
            // After the finally block, the English title confirms that SetLocale also switches
            // back.
            Assert.Equal("Link Setup", OrphanStrings.WindowTitle);
        }

        [Fact]
        public void SafeCallMixinPassesTheResultAndTurnsAThrowIntoFalse()
        {
            // The two strings are only labels here: a true result passes through, and a throw
            // comes back as false instead of propagating.
            Assert.True(Mixins.SafeCallMixin(() => true, "Type", "Method"));
            Assert.False(Mixins.SafeCallMixin(() => throw new InvalidOperationException(), "Type", "Method"));
        }
    }
}
