// The game's views as the story scene builds them from their templates: the level map filled from
// the saved level metas and the character store listing Heroes.xml.
using System.Linq;
using Components;
using Components.Helpers;
using Components.UI.Views;
using Data;
using Data.Heroes;
using MarkLight;
using MarkLight.Views.UI;
using UnityEngine;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Checks the views that scene 1 builds from templates against the data behind them. The level
    /// test saves edited default metas, reloads the map and reads each item's number, its open,
    /// star, buyable and locked state, and the bound price and lock views. The store test compares
    /// the hero names with the Heroes resource and buys the second hero after a refused try. It
    /// then selects that hero and checks that the hero becomes the saved skin and the player's
    /// animator.
    /// </summary>
    public class ViewTests
    {
        private static string Text(string id, int n = 0)
        {
            var view = ViewPresenter.FindView(id, n);
            // Returns the text of the nth view with this id if it is a Button or a Label, and null
            // for any other view or a missing one.
            return view is Button ? ((Button)view).Text.Value : view is Label ? ((Label)view).Text.Value : null;
        }

        [Fact]
        public void LevelGridShowsSavedLevelsOpenWithStarsBuyableAndLocked()
        {
            var game = new Game(1);
            var helper = new LevelHelper();
            var metas = helper.LoadDefaultLevelMetas();
            // Level 0 gets three stars and level 1 is unlocked with one; the other metas keep
            // their defaults, under which level 2 is buyable and level 3 locked.
            metas.Metas[0].Stars = 3;
            metas.Metas[1].Locked = false;
            metas.Metas[1].Stars = 1;
            helper.Save(metas);
            CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance = 250;
            // After the reload the map must be on its First screen and show the 250 coins set
            // above.
            Assert.Contains("switcher Screens: First", game.Do("scene 1", "run 1", "show"));
            Assert.Equal("250", Text("BallanceLabel"));

            var items = Object.FindObjectOfType<StoryGameView>().LevelViews;
            Assert.Equal(metas.Metas.Length, items.Count);
            // The shown number is the id plus one: id 0 shows 1, and id 8 shows 9.
            LevelItemView Item(int id) => items.Single(view => view.Level.Id == id);
            Assert.Equal("1", Item(0).Text.Value);
            Assert.Equal("9", Item(8).Text.Value);

            Assert.True(Item(0).IsOpen.Value);
            Assert.Equal("Levels/Stars3", Item(0).Stars.Sprite.Value.Path);
            Assert.True(Item(1).IsOpen.Value);
            Assert.Equal("Levels/Stars1", Item(1).Stars.Sprite.Value.Path);
            Assert.True(Item(2).IsOpenForMoneyState.Value);
            Assert.False(Item(2).IsOpen.Value);
            Assert.True(Item(3).IsLocked.Value);

            // Through the template bindings: only the buyable level's price label is shown.
            Assert.Equal(metas.Metas[2].Cost.ToString(), Text("PriceLabel"));
            // No second PriceLabel exists, and five of the Lock indexes from 0 to 7 find a view.
            Assert.Null(ViewPresenter.FindView("PriceLabel", 1));
            Assert.Equal(5, Enumerable.Range(0, 8).Count(n => ViewPresenter.FindView("Lock", n) != null));
        }

        [Fact]
        public void StoreListsHeroesAndSavesTheBoughtHeroSelectedAsSkin()
        {
            var game = new Game(1);
            // A click on LevelButton with no number opens the hero store screen.
            Assert.Contains("switcher Screens: StoreScreenView", game.Do("run 1", "click LevelButton", "show"));

            var heroes = Resources.Load<TextAsset>("Heroes").FromTextAsset<ArrayOfHeroes>().Heroes;
            // HeroName views follow the order of the Heroes list and end at its length, and only
            // one SelectHero exists before any purchase.
            Assert.Equal(heroes.Select(hero => hero.Id), heroes.Select((hero, n) => Text("HeroName", n)));
            Assert.Null(ViewPresenter.FindView("HeroName", heroes.Length));
            Assert.Null(ViewPresenter.FindView("SelectHero", 1));

            // Without the coins the purchase is refused and the coin shop opens; back, then bought.
            Assert.Contains("switcher Screens: CurrencyScreen", game.Do("click BuyHero", "show"));
            // The refused purchase records nothing in heroes_purchases.
            Assert.Equal("", PlayerPrefs.GetString("heroes_purchases"));
            Assert.Contains("switcher Screens: StoreScreenView", game.Do("click BackButton", "show"));
            var wallet = CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft);
            // The hero's price plus 5 leaves exactly 5 after BuyHero buys the second hero, whose
            // id is then stored.
            wallet.Deposit(heroes[1].Price + 5);
            game.Do("click BuyHero");
            Assert.Equal(5, wallet.Balance);
            Assert.Contains(heroes[1].Id, PlayerPrefs.GetString("heroes_purchases"));

            // SelectHero 2 picks the newly bought hero; after 2 s, its id is saved as the skin and
            // names the player's animator controller, and the level is running.
            var output = game.Do("click SelectHero 2", "run 2", "show");
            Assert.Equal(heroes[1].Id, PlayerPrefs.GetString(Roster.SkinId));
            Assert.Equal(heroes[1].Id, Object.FindObjectOfType<Assets.Scripts.Components.Player>().GetComponent<Animator>().runtimeAnimatorController.name);
            Assert.Contains("switcher Screens: GameController", output);
            Assert.DoesNotContain("Exception:", game.Log.ToString());
        }
    }
}
