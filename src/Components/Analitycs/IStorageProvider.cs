/*
 * Key-value store for analytics counts: Fetch reads a value or the given default, and Flush writes
 * f's result under each id.
 */
using System;
using System.Collections.Generic;

namespace Components.Analitycs
{
    public interface IStorageProvider
    {
        int Fetch(string id, int defaultValue);

        void Flush(List<string> ids, Func<int> f);
    }
}
