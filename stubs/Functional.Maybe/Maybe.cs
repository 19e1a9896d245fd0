// Stand-in for the Functional.Maybe library's Maybe<T> option type.
using System;
using System.Collections.Generic;

namespace Functional.Maybe
{
    public struct Maybe<T>
    {
        public static readonly Maybe<T> Nothing = new Maybe<T>();

        private readonly T _value;
        private readonly bool _hasValue;

        internal Maybe(T value)
        {
            _value = value;
            _hasValue = true;
        }

        public bool HasValue { get { return _hasValue; } }

        public T Value
        {
            get
            {
                if (!_hasValue) throw new InvalidOperationException("value is not present");
                return _value;
            }
        }

        public override string ToString() { return _hasValue ? "<" + _value + ">" : "<Nothing>"; }
    }

    public static class MaybeExtensions
    {
        public static Maybe<T> ToMaybe<T>(this T value)
        {
            return value == null ? Maybe<T>.Nothing : new Maybe<T>(value);
        }

        public static Maybe<T> FirstMaybe<T>(this IEnumerable<T> items)
        {
            foreach (var item in items) return new Maybe<T>(item);
            return Maybe<T>.Nothing;
        }

        public static T OrElse<T>(this Maybe<T> a, T defaultValue)
        {
            return a.HasValue ? a.Value : defaultValue;
        }

        public static TResult SelectOrElse<T, TResult>(this Maybe<T> a, Func<T, TResult> selector, Func<TResult> orElse)
        {
            return a.HasValue ? selector(a.Value) : orElse();
        }

        public static Maybe<T> Do<T>(this Maybe<T> a, Action<T> action)
        {
            if (a.HasValue) action(a.Value);
            return a;
        }

        public static void Match<T>(this Maybe<T> a, Action<T> hasValue, Action nothing)
        {
            if (a.HasValue) hasValue(a.Value);
            else nothing();
        }
    }
}
