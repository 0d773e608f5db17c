// The rules of the project's own classes (wallet, history, hub, cloud save data,
// store transaction) and the camera shake.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Data;
using MarkLight;
using Mem;
using NEvents;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from EngineHost.Reset and exercises one class directly. The soft-coin
    /// wallet goes through deposits, withdrawals and a reload from a temporary data folder, and
    /// FixedHistory is saved past its capacity, then stepped back. The shared EventHub gets
    /// publishes of different argument types, SaveInfo.Deserialize gets bad input, and
    /// StoreTransactionManager works over a two-item list and the wallet. CameraShake is driven by
    /// stepping frames. The wallet and hub tests undo their subscriptions, and the folder, in
    /// finally blocks.
    /// </summary>
    public class OwnClassesTests
    {
        private static CurrencyWallet Coins
        {
            // Looked up on every access, so after EngineHost.Reset the test reads whatever the
            // wallet reports at that moment.
            get { return CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft); }
        }

        public OwnClassesTests()
        {
            // Runs before every test, so coins deposited in one test do not count in the next; the
            // store test relies on starting from 0.
            EngineHost.Reset();
        }

        private static string TempFolder()
        {
            // A new folder per call, so one run can never read prefs that another run saved.
            return Path.Combine(Path.GetTempPath(), "own-classes-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void WalletTakesOnlyWhatItHoldsReportsEachChangeAndKeepsTheBalance()
        {
            var folder = TempFolder();
            // Prefs are saved under this folder, which is what lets the balance come back after
            // the reset below.
            EngineHost.DataFolder = folder;
            var seen = new List<int>();
            Action<int> record = seen.Add;
            Coins.BallanceChanged += record;
            try
            {
                Coins.Deposit(150);
                Assert.True(Coins.TryWithdraw(100));
                // 60 is more than the 50 left, so the withdrawal fails and raises no balance
                // event.
                Assert.False(Coins.TryWithdraw(60));
                Assert.Equal(50, Coins.Balance);
                // Each currency has its own wallet, so the soft deposits leave wood at 0.
                Assert.Equal(0, CurrencyWallet.GetCurrencyWallet(CurrencyType.Wood).Balance);
                // The event carries the new balance once per change: 150 after the deposit and 50
                // after the withdrawal.
                Assert.Equal(new[] { 150, 50 }, seen);

                // A new run reads the balance back from the saved prefs.
                EngineHost.Reset();
                // Until the data folder is set back, the balance reads 0.
                Assert.Equal(0, Coins.Balance);
                EngineHost.DataFolder = folder;
                Assert.Equal(50, Coins.Balance);
            }
            finally
            {
                Coins.BallanceChanged -= record;
                // The recursive delete removes the prefs written for this test.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HistoryStepsBackThroughTheScreensAndForgetsTheOldestBeyondItsCapacity()
        {
            // With capacity 3, saving four screens forgets First, the oldest.
            var history = new FixedHistory<string>(3);
            var seen = new List<string>();
            foreach (var screen in new[] { "First", "Second", "StoreScreenView", "CurrencyScreen" })
            {
                history.Save(screen);
            }
            for (var i = 0; i < 5; i++)
            {
                seen.Add(history.Current);
                // Each Restore steps back one entry; once the three kept entries are used up,
                // Current is null and further restores keep it null.
                history.Restore();
            }
            Assert.Equal(new[] { "CurrencyScreen", "StoreScreenView", "Second", null, null }, seen);
        }

        [Fact]
        public void HubCallsTheHandlersOfTheEventAndArgumentsPublishedUntilUnsubscribed()
        {
            var hub = EventHub.Current;
            var calls = new List<string>();
            // Handlers are matched by event name and by argument types, so each of the three
            // HubTest handlers gets only the publishes whose types match its own.
            var one = hub.Subscribe<int>("HubTest", n => calls.Add("int " + n));
            var other = hub.Subscribe<string>("HubTest", s => calls.Add("string " + s));
            var two = hub.Subscribe<string, Action<int>>("HubTest", (s, answer) => answer(s.Length));
            var elsewhere = hub.Subscribe<int>("HubOther", n => calls.Add("other " + n));
            try
            {
                hub.Publish("HubTest", 7);
                // The two-argument handler answers through the callback with the length of
                // "Set_0", which is 5.
                hub.Publish<string, Action<int>>("HubTest", "Set_0", n => calls.Add("answer " + n));
                hub.Unsubscribe(one);
                // With the int handler gone, 8 reaches no handler, and the HubOther handler never
                // receives HubTest publishes.
                hub.Publish("HubTest", 8);
                hub.Publish("HubTest", "x");
                Assert.Equal(new[] { "int 7", "answer 5", "string x" }, calls);
            }
            finally
            {
                // The hub is EventHub.Current, shared with the game, so every subscription is
                // dropped even when an assert fails.
                Array.ForEach(new[] { one, other, two, elsewhere }, hub.Unsubscribe);
            }
        }

        [Fact]
        public void SaveInfoRejectsEmptyOrMalformedData()
        {
            // Null, empty bytes, text that is not XML and an element holding only a version all
            // give null rather than a partial object.
            Assert.Null(SaveInfo.Deserialize(null));
            Assert.Null(SaveInfo.Deserialize(new byte[0]));
            Assert.Null(SaveInfo.Deserialize(Encoding.UTF8.GetBytes("not a save")));
            Assert.Null(SaveInfo.Deserialize(Encoding.UTF8.GetBytes("<LevelMetas Version=\"1\" />")));
        }

        [Fact]
        public void StoreBuysALockedListedItemOnlyWhenTheCoinsCoverIt()
        {
            // Only a locked item the coins cover is bought. 299 of 300 fails and leaves the coins
            // untouched, the unlocked hero fails even with 300, and then the locked hero takes all
            // 300.
            var hero = new StoreItem { Name = "Hero2", Locked = true, Price = 300 };
            var owned = new StoreItem { Name = "Hero1", Locked = false, Price = 0 };
            var store = new StoreTransactionManager(new ObservableList<StoreItem> { hero, owned }, Coins);
            var results = new List<string>();
            Action<bool, StoreItem> record = (success, item) => results.Add(item.Name + " " + success);

            Coins.Deposit(299);
            store.PurchaseItem(hero, record);
            Assert.Equal(299, Coins.Balance);
            Coins.Deposit(1);
            store.PurchaseItem(owned, record);
            store.PurchaseItem(hero, record);
            Assert.Equal(0, Coins.Balance);
            // The callback reports each purchase's outcome, in the order of the calls.
            Assert.Equal(new[] { "Hero2 False", "Hero1 False", "Hero2 True" }, results);
        }

        [Fact]
        public void CameraShakeMovesTheCameraWhileShakingThenReturnsIt()
        {
            var camera = new GameObject("Main Camera");
            var shake = camera.AddComponent<CameraShake>();
            // One frame runs before the shake starts.
            EngineHost.Step();
            shake.ShakeCamera();
            var moved = false;
            for (var i = 0; i < 5; i++)
            {
                EngineHost.Step();
                // One of the five frames being off identity is enough.
                moved |= camera.transform.localRotation != Quaternion.identity;
            }
            Assert.True(moved);
            // Three seconds later the shake is over and the rotation is exactly identity again.
            EngineHost.Run(3f);
            Assert.True(camera.transform.localRotation == Quaternion.identity);
        }
    }
}
