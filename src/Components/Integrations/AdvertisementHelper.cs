/*
 * Keeps a counter in PlayerPrefs that decides whether an ad, an offer or nothing is shown, and
 * reads the ads-free flag. It also wraps Unity Ads playback so the caller's callback still runs,
 * with Skipped, when the placement is not ready. IncrementRate advances the counter, and
 * ResolveTypeOfAd reads it.
 */
using Components.UI;
using Components.UI.Views;
using Data;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Components.Integrations
{
    public static class AdvertisementHelper
    {
        public const string VideoReplacementId = "video";
        public const string ReviveRewardedVideoReplacementId = "reviveRewardedVideo";
        public const string RewardedVideoReplacementId = "rewardedVideo";

        private const string RateCounterKey = "RateCounter";
        private const int MaxFoundation = 10;

        private const int AdsRate = 4;
        private const int OfferRate = 5;

        public static int GetRate()
        {
            return PlayerPrefs.GetInt(RateCounterKey, 0);
        }

        public static void IncrementRate()
        {
            
            int rate = PlayerPrefs.GetInt(RateCounterKey, 0);
            rate++;
            Debug.Log(rate);

            // The stored counter cycles from 1 to 9 and wraps to 0 instead of reaching 10, so
            // incrementing 9 saves 0.
            if (rate == MaxFoundation)
            {
                rate = 0;
            }

            PlayerPrefs.SetInt(RateCounterKey, rate);
        }

        public static ShowType ResolveTypeOfAd()
        {
            int rate = GetRate();
            // With the counter in 0..9, values 4 and 8 give Ad, 5 gives Offer, and 0 gives None.
            // The Ad test runs first, so it would win if a value matched both.
            if (rate % AdsRate == 0 && rate != 0)
            {
                return ShowType.Ad;
            }
            if (rate % OfferRate == 0 && rate != 0)
            {
                return ShowType.Offer;
            }

            return ShowType.None;
        }

        public static bool Enabled()
        {
            var lockerValue = PlayerPrefs.GetInt("AdsFree", 0);

            // The first call finds no key, stores -1 and returns false. Later calls return true
            // while the value is -1, and false once a purchase stores 1.
            if (lockerValue==0)
            {
                PlayerPrefs.SetInt("AdsFree", -1);
            }
            
            return lockerValue < 0;
        }

        public static void ShowAdvertisement(Action<ShowResult> postShowAction)
        {
            if (Advertisement.IsReady(VideoReplacementId))
            {
                ShowOptions options = new ShowOptions
                {resultCallback = postShowAction
                    
                };
                Advertisement.Show(VideoReplacementId, options);
                Debug.Log("Show me Add");
            }
            else
            {
                Debug.Log("Not Ready");
                postShowAction.Invoke(ShowResult.Skipped);
            }
        }

        public static void ShowAdvertisement(string id, Action<ShowResult> postShowAction)
        {
            if (Advertisement.IsReady(id))
            {
                ShowOptions options = new ShowOptions
                {
                    resultCallback = postShowAction
                };
                Advertisement.Show(id, options);
            }
            else
            {
                Debug.Log("Not Ready");
                postShowAction.Invoke(ShowResult.Skipped);
            }
        }

        public enum ShowType
        {
            Ad,
            Offer,
            None
        }
    }
}
