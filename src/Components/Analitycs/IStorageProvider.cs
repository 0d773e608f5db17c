/*
 * Key-value store for analytics counts: Fetch reads a value or the given default, Store writes
 * one, and Flush writes f's result under each id.
 */
using System;
using System.Collections.Generic;

namespace Components.Analitycs
{
    public interface IStorageProvider
    {
        int Fetch(string id, int defaultValue);

        string Fetch(string id, string defaultValue);

        float Fetch(string id, float defaultValue);

        void Store(string id, int t);

        void Store(string id, string t);

        void Store(string id, float t);

        void Flush(List<string> ids, Func<int> f);
    }
}
