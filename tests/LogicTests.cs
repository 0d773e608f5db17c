// Logic that runs without the frame loop (the language cycle, the grouping of levels into
// pages of eight) and the story map's page lookups, driven through scene 1.
using System.Collections.Generic;
using System.Linq;
using Components.Helpers;
using MarkLight;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from a reset engine: xUnit builds a new instance for every test, so the
    /// constructor runs first each time. The language test records the static LanguageChanged event
    /// while L18N.Next steps through every language. The level test feeds
    /// LevelHelper.BuildLevelTree generated metas and checks how they split into sets. The story
    /// map test starts scene 1 through Game and, after each arrow click, swipe or settings visit,
    /// reads which page the Screens switcher shows.
    /// </summary>
    public class LogicTests
    {
        public LogicTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void LanguageCycleVisitsEveryLanguageInOrderAndWrapsToEnglish()
        {
            var changes = new List<string>();
            // Kept in a variable so that the same delegate instance can be removed in the finally
            // block.
            System.Action<string> record = changes.Add;
            L18N.LanguageChanged += record;
            // The event is static, so the handler is removed even when an assert fails; otherwise
            // it would go on recording in later tests.
            try
            {
                // Unset: the device language is taken and kept.
                Assert.Equal(L18N.GetSysLang(), L18N.GetSavedLanguage());
                Assert.Equal(L18N.GetSysLang(), PlayerPrefs.GetString(L18N.LangTag));

                // The first recorded "en" comes from this call. With one event per SetLang, the
                // six further entries mean the loop ran six times, and its last step wraps back to
                // English.
                L18N.SetLang(L18N.Languages.En);
                for (var i = 0; i < L18N.GetLanguagesCount; i++)
                {
                    L18N.SetLang(L18N.Next());
                }
                Assert.Equal(new[] { "en", "ru", "de", "zh_cn", "zh_tw", "jp", "en" }, changes);
                Assert.Equal("en", L18N.GetSavedLanguage());

                // A saved code the game does not know restarts the cycle at English.
                PlayerPrefs.SetString(L18N.LangTag, "xx");
                Assert.Equal(L18N.Languages.En, L18N.Next());
            }
            finally
            {
                L18N.LanguageChanged -= record;
            }
        }

        [Fact]
        public void LevelsAreGroupedIntoPagesOfEightInOrder()
        {
            var helper = new LevelHelper();
            // Twenty metas split as 8, 8 and 4: the sets are filled in id order and named Set_
            // plus their index.
            var twenty = helper.BuildLevelTree(Metas(20));
            Assert.Equal(new[] { "Set_0", "Set_1", "Set_2" }, twenty.Keys);
            Assert.Equal(new[] { 8, 8, 4 }, twenty.Values.Select(set => set.Count));
            Assert.Equal(Enumerable.Range(0, 20), twenty.Values.SelectMany(set => set).Select(m => m.Id));
            // Sixteen fills exactly two sets, with no empty third one, and null input gives null
            // rather than an empty tree.
            Assert.Equal(new[] { "Set_0", "Set_1" }, helper.BuildLevelTree(Metas(16)).Keys);
            Assert.Null(helper.BuildLevelTree(null));
        }

        private static LevelMetas Metas(int count)
        {
            // Ids run from 0 to count - 1, and only level 0 is unlocked.
            return new LevelMetas
            {
                Metas = Enumerable.Range(0, count).Select(id => new LevelMeta { Id = id, Locked = id > 0 }).ToArray()
            };
        }

        [Fact]
        public void StoryMapPagesStepByArrowsAndSwipesStopAtTheEndsAndComeBackFromSettings()
        {
            var game = new Game(1);
            // One second of run lets the map build before its first page is read.
            game.Do("run 1");
            Assert.Equal("First", Page());
            Assert.Null(ViewPresenter.FindView("LeftArrow"));

            // A right swipe moves back and a left swipe moves forward, so on the first page a
            // right swipe changes nothing.
            game.Do("swipe right");
            Assert.Equal("First", Page());
            game.Do("click RightArrow");
            Assert.Equal("Second", Page());
            Assert.NotNull(ViewPresenter.FindView("LeftArrow"));
            // Two left swipes from Second reach Fourth, the last page, where the right arrow is
            // gone and a further swipe is ignored.
            game.Do("swipe left", "swipe left");
            Assert.Equal("Fourth", Page());
            Assert.Null(ViewPresenter.FindView("RightArrow"));
            game.Do("swipe left");
            Assert.Equal("Fourth", Page());
            game.Do("click LeftArrow");
            Assert.Equal("Third", Page());

            // Off the map the arrows hide and swipes do nothing; back returns to the page left.
            game.Do("click MenuSettingsButton", "swipe left");
            Assert.Equal("SettingsScreen", Page());
            Assert.Null(ViewPresenter.FindView("LeftArrow"));
            Assert.Null(ViewPresenter.FindView("RightArrow"));
            game.Do("click SettingsBackButton");
            Assert.Equal("Third", Page());
            Assert.NotNull(ViewPresenter.FindView("RightArrow"));
            // The whole run, settings detour included, must have printed no exception.
            Assert.DoesNotContain("Exception:", game.Log.ToString());
        }

        private static string Page()
        {
            // Settings shows up here as SettingsScreen, a view of the same switcher as the map
            // pages.
            return ViewPresenter.Switchers().First(s => s.Id == "Screens").ActiveView.Id;
        }
    }
}
