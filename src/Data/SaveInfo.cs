/*
 * The player's progress as kept in PlayerPrefs, gathered for the cloud save and written back when a
 * save is restored: the coin and wood balances, the saved level metas and locations (as their XML
 * strings), the hero purchase history, the chosen skin and the arcade best score. Serialize turns
 * it into UTF-8 XML bytes; Deserialize gives null for empty or malformed data.
 */
using System;
using System.Text;
using Components;
using Components.Helpers;
using Components.UI.Views;
using UnityEngine;
using Utils;

namespace Data
{
    public class SaveInfo
    {
        private const string HeroesPurchasesKey = "heroes_purchases";

        public int Coins { get; set; }

        public int Wood { get; set; }

        public string LevelMetas { get; set; }

        public string Locations { get; set; }

        public string HeroesPurchases { get; set; }

        public string SkinId { get; set; }

        public int ArcadeBestScore { get; set; }

        public static SaveInfo GatherInfo()
        {
            return new SaveInfo
            {
                Coins = CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance,
                Wood = CurrencyWallet.GetCurrencyWallet(CurrencyType.Wood).Balance,
                LevelMetas = PlayerPrefs.GetString(LevelHelper.LevelMetasKey, string.Empty),
                Locations = PlayerPrefs.GetString(LevelHelper.LevelsKey, string.Empty),
                HeroesPurchases = PlayerPrefs.GetString(HeroesPurchasesKey, string.Empty),
                SkinId = PlayerPrefs.GetString(Roster.SkinId, string.Empty),
                ArcadeBestScore = ArcadeMode.GetBestScore()
            };
        }

        public static byte[] Serialize(SaveInfo info)
        {
            return Encoding.UTF8.GetBytes(info.ToXmlString());
        }

        public static SaveInfo Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            try
            {
                return Encoding.UTF8.GetString(data).ReadXmlFromString<SaveInfo>();
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes every value back under its key; the wallets raise BallanceChanged with the
        /// restored balances.
        /// </summary>
        public void ApplyData()
        {
            CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Balance = Coins;
            CurrencyWallet.GetCurrencyWallet(CurrencyType.Wood).Balance = Wood;
            PlayerPrefs.SetString(LevelHelper.LevelMetasKey, LevelMetas);
            PlayerPrefs.SetString(LevelHelper.LevelsKey, Locations);
            PlayerPrefs.SetString(HeroesPurchasesKey, HeroesPurchases);
            PlayerPrefs.SetString(Roster.SkinId, SkinId);
            ArcadeMode.SaveBestScore(ArcadeBestScore);
        }

        public override string ToString()
        {
            // The XML strings are shown by length only, to keep the log line short.
            return string.Format(
                "SaveInfo {{Coins: {0}, Wood: {1}, ArcadeBestScore: {2}, SkinId: {3}, HeroesPurchases: {4} chars, LevelMetas: {5} chars, Locations: {6} chars }}",
                Coins, Wood, ArcadeBestScore, SkinId, Length(HeroesPurchases), Length(LevelMetas), Length(Locations));
        }

        private static int Length(string s)
        {
            return s == null ? 0 : s.Length;
        }
    }
}
