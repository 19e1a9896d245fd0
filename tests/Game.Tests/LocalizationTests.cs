/*
 * Exercises the game's text manager in three areas: key lookup, language switching and template
 * labels. Lookups ignore the case of the key and fill positional parameters. When a text is
 * missing, a lookup falls back to the key itself or to a second key, and a lookup can also return
 * dialogue data such as an animation name. Switching the language raises LanguageChanged once for
 * each real change and swaps the texts. Template labels get their keys and placeholders filled by
 * RefreshTemplateLabels, and they render again when the current language changes.
 */
using System.Collections.Generic;
using Game.Localization;
using Garvotor.Localization;
using Garvotor.Utils;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class LocalizationTests : EngineTest
    {
        [Fact]
        public void GameTextsAreLookedUpByKeyInAnyCaseWithTheirParameters()
        {
            var texts = MonoBehaviourSingleton<GameLocalizationManager>.Instance;

            Assert.Equal("Accept", texts.getText("tid_accept"));
            Assert.Equal("Ana scored 12 points", texts.getText("TID_score", new[] { "Ana", "12" }));
            // A named placeholder with no replacement stays as written, and the line break in the
            // stored text is kept.
            Assert.Equal("Level {level}\nup", texts.getText("TID_level"));
            Assert.Equal("TID_missing", texts.getText("TID_missing"));
            // The second argument is a fallback key used when the first key is missing, whereas
            // the one-argument call returns the missing key itself.
            Assert.Equal("Accept", texts.getText("TID_missing", "TID_accept"));
            Assert.False(texts.TextExist("TID_missing"));
            Assert.Equal("happy", texts.getDialogueInfo("tid_intro").Animation);
        }

        [Fact]
        public void ChangingTheLanguageSwitchesTheTextsAndTellsListeners()
        {
            var texts = MonoBehaviourSingleton<GameLocalizationManager>.Instance;
            var changes = new List<LocalizationManager.Language>();
            LocalizationManager.Instance.LanguageChanged += (sender, args) => changes.Add(args.Language);
            Assert.Equal(LocalizationManager.Language.en, texts.UserLanguage);

            texts.UserLanguage = LocalizationManager.Language.es;
            // Setting the same language twice produces only one event, as the asserted list of
            // changes shows.
            texts.UserLanguage = LocalizationManager.Language.es;

            Assert.Equal(new[] { LocalizationManager.Language.es }, changes);
            Assert.Equal("Ana ha logrado 12 puntos", texts.getText("TID_score", new[] { "Ana", "12" }));
            // TextExist checks the texts of the current language, and this key reads false once
            // Spanish is active.
            Assert.False(texts.TextExist("TID_only_en"));
            // A language's localized name must map back to the same enum value.
            Assert.Equal(LocalizationManager.Language.es, LocalizationManager.GetLanguageByLocalizedName(LocalizationManager.GetLanguageLocalizedName(LocalizationManager.Language.es)));
        }

        [Fact]
        public void TemplateLabelsRenderTheirKeyWithTheReplacementsAndFollowTheLanguage()
        {
            var popup = new GameObject("Popup");
            var title = new GameObject("Title");
            title.transform.SetParent(popup.transform);
            var text = title.AddComponent<TextMeshProUGUI>();
            title.AddComponent<LabelLocalization>().key = "TID_popup_{TITLE_ID}_title";
            var level = new GameObject("Level");
            level.transform.SetParent(popup.transform);
            var levelText = level.AddComponent<TextMeshProUGUI>();
            level.AddComponent<LabelLocalization>().key = "TID_level";

            // Both LabelLocalization components under the popup are returned: TITLE_ID fills part
            // of the first label's key, while level fills the placeholder in the second label's
            // text, with the integer 7 rendered as "7".
            var labels = LocalizationHelper.RefreshTemplateLabels(popup, new Dictionary<string, object> { { "TITLE_ID", "ERROR" }, { "level", 7 } });
            // The label texts are checked only after a Step, so rendering happens during the frame
            // update.
            Engine.Step();

            Assert.Equal(2, labels.Length);
            Assert.Equal("Error!", text.text);
            Assert.Equal("Level 7\nup", levelText.text);

            LocalizationManager.Instance.CurrentLanguage = LocalizationManager.Language.es;
            // Setting CurrentLanguage alone renders both labels again in Spanish and keeps their
            // replacements, with no further RefreshTemplateLabels call and no Step.
            Assert.Equal("¡Error!", text.text);
            Assert.Equal("Nivel 7", levelText.text);
        }
    }
}
