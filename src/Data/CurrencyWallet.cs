/*
 * One wallet per currency, handed out by GetCurrencyWallet. The balance lives in PlayerPrefs under
 * a key per currency, so it survives restarts, and every change raises BallanceChanged with the new
 * balance. TryWithdraw takes the amount only when the balance covers it and otherwise changes
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    public class CurrencyWallet
    {
        private static readonly Dictionary<CurrencyType, CurrencyWallet> Wallets =
            new Dictionary<CurrencyType, CurrencyWallet>();

        private readonly string _key;

        public event Action<int> BallanceChanged = ballance => { };

        private CurrencyWallet(CurrencyType type)
        {
            _key = "wallet_" + type;
        }

        public static CurrencyWallet GetCurrencyWallet(CurrencyType type)
        {
            CurrencyWallet wallet;
            if (!Wallets.TryGetValue(type, out wallet))
            {
                wallet = new CurrencyWallet(type);
                Wallets.Add(type, wallet);
            }
            return wallet;
        }

        /// <summary>
        /// Setting it stores the value and raises BallanceChanged.
        /// </summary>
        public int Balance
        {
            get { return PlayerPrefs.GetInt(_key, 0); }
            set
            {
                PlayerPrefs.SetInt(_key, value);
                BallanceChanged(value);
            }
        }

        public void Deposit(int amount)
        {
            Balance += amount;
        }

        public bool CanAfford(int amount)
        {
            return Balance >= amount;
        }

        public bool TryWithdraw(int amount)
        {
            if (!CanAfford(amount))
            {
                return false;
            }
            Balance -= amount;
            return true;
        }
    }
}
