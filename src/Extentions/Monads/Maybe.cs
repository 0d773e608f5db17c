/*
 * Null-propagating helpers for reference types, usable as Maybe.With(x, f) or as x.With(f). With
 * maps a value and passes null through, If keeps the value only when the test holds, and Do runs
 * an action only on a value.
 */
using System;

namespace Extentions.Monads
{
    public static class Maybe
    {
        public static TResult With<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator)
            where TInput : class
            where TResult : class
        {
            return o == null ? null : evaluator(o);
        }

        public static TInput If<TInput>(this TInput o, Func<TInput, bool> evaluator)
            where TInput : class
        {
            return o != null && evaluator(o) ? o : null;
        }

        public static void Do<TInput>(this TInput o, Action<TInput> action)
            where TInput : class
        {
            if (o != null)
            {
                action(o);
            }
        }
    }
}
