/*
 * Assertion helper whose checks all send failures into one private path, _throw. That path builds
 * an exception from the injected factory or uses the one supplied, logs it, sends it to the
 * reporter if one is set, and throws it only while throwing is enabled. Because throwing can be
 * switched off, most checks return a value after a failed test, so callers keep running with the
 * checked value or the test result. Stack adjustment counts grow as they pass down through isTrue
 * and _throw, so the created exception can trim this helper's own lines from its stack trace.
 */
using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.logging;

namespace jalrofen.system
{
    /// <summary>
    /// Applyed assertions that may or may not throw exceptions and/or log errors back to the server; useful
    /// in debugging, as well as preventing unexpected errors.
    /// </summary>
    class AssertHelper
    {
        /// <summary>
        /// Builds the exception for a failed check from its message and a stack adjustment count;
        /// Conditions passes factories that create AssertionException or DefensiveAssertion.
        /// </summary>
        private readonly Func<string, int, Exception> exceptionFactory;
        
        /// <summary>
        /// Optional; when it is null, failures are still logged and possibly thrown but are not
        /// reported.
        /// </summary>
        public IExceptionReporter exceptionReporter { get; set; }
            
        /// <summary>
        /// When false, _throw still logs and reports the failure but then returns, so the failing
        /// check carries on and returns its value.
        /// </summary>
        bool isThrowingEnabled = true;

        internal AssertHelper(Func<string, int, Exception> exceptionFactory)
        {
            this.exceptionFactory = exceptionFactory;
        }

        /// <summary>
        /// Returns this so the call can be chained after construction.
        /// </summary>
        internal AssertHelper throwingEnabled(bool isThrowingEnabled)
        {
            this.isThrowingEnabled = isThrowingEnabled;
            return this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T notNull<T>(T o, string message = "Expected not null", string code = null)
        {
            // For a non-nullable value type, o is never null, so the check always passes.
            isTrue(o != null, message, code: code);
            return o;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void isNull(object o, 
					   string message = "Expected null but found {0}",
						int additionalStackAdjustment = 0,
						string code = null)
        {
            // The found value is formatted into the message even when the check passes, and one is
            // added to the stack count for this method's frame.
            isTrue(o == null, String.Format(message, o), additionalStackAdjustment + 1, code);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool isTrue(bool value, string message = "Expected true", int additionalStackAdjustment = 0,
						string code = null)
        {
            if (!value)
            {
                // With throwing disabled this returns normally and the method returns false, so
                // callers can use the result as a guard.
                _throw(message, null, additionalStackAdjustment + 1, code);
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool isFalse(bool value, string message = "Expected false", string code = null)
        {
            if (value)
            {
                // The tested value is returned, so with throwing disabled a failed check returns
                // true.
                _throw(message, code: code);
            }

            return value;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool isSet<T>(T? o, string message = "Nullable value is not set.", string code = null) where T : struct
        {
            if (!o.HasValue)
            {
                _throw(message, code: code);
            }

            // Returns whether the value is set, so a failure that is not thrown yields false.
            return o.HasValue;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool isNotSet<T>(T? o, string message = "Nullable value is set.", string code = null) where T : struct
        {
            if (o.HasValue)
            {
                _throw(message, code: code);
            }

            return !o.HasValue;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T equals<T>(
            T expected, 
            T actual, 
            string message = "Expected {0} but found {1}{2}",
            int additionalStackAdjustment = 0,
            string code = null,
            string propertyName = null,
            LoggingLevel? level = null
            )
        {
            // Two nulls count as equal, and the result is default(T), which is null here.
            if (expected == null && actual == null)
            {
                return default(T);
            }

            // The comparison uses expected's Equals, so any override decides the outcome, and a
            // null expected with a non-null actual fails. Example: expected 3, actual 4 and
            // propertyName "age" give "Expected 3 but found 4 [property: 'age']".
            if (expected == null || !expected.Equals(actual))
            {
                var (expectedStr, actualStr) = getPrintable(expected, actual);
                
                _throw(
                    message: string.Format(message, expectedStr, actualStr, propertyName != null ? $" [property: '{propertyName}']" : ""), 
                    additionalStackAdjustment: additionalStackAdjustment + 1,
                    code:
                    code,
                    level: level
                    );
            }

            // Actual is returned even after a failed check when throwing is disabled.
            return actual;
        }
        
        internal double lessThanOrEqualTo(
            double expected, 
            double actual, 
            string message = "Expected {1} to be less than {0}{2}",
            int additionalStackAdjustment = 0,
            string code = null,
            string propertyName = null
            )
        {
            // Equal values pass and only a strictly greater actual fails. Example: expected 5 and
            // actual 6 give "Expected 6 to be less than 5". A NaN actual compares false here and
            // passes.
            if (actual > expected)
            {
                _throw(
                    string.Format(message, expected, actual, propertyName != null ? $" [property: '{propertyName}']" : ""), 
                    additionalStackAdjustment: additionalStackAdjustment + 1,
                    code: code);
            }

            return actual;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T notEquals<T>(T expected, T actual, string message = "Expected {0} and {1} to be different.", string code = null)
        {
            // Two nulls count as equal and fail. A null expected with a non-null actual passes,
            // because only the next test can fail.
            if (expected == null && actual == null)
            {
                _throw(string.Format(message, expected, actual), code: code);
            }

            if (expected != null && expected.Equals(actual))
            {
                _throw(string.Format(message, expected, actual), code: code);
            }

            return actual;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T[] equalsWithOrder<T>(T[] expected, T[] actual, string message = "Expected {0} but found {1}.")
        {
            // Two null arrays match and return null; when exactly one is null the check fails, and
            // the message shows the raw arrays.
            if (expected == null && actual == null)
            {
                return null;
            }
            
            if (expected == null || actual == null)
            {
                _throw(String.Format(message, expected, actual));
                return actual;
            }

            // Lengths are compared first. On a mismatch the element loop is skipped, and
            // getPrintable serializes both arrays to JSON because T[] is an array type.
            if (expected.Length != actual.Length)
            {
                var (expectedStr, actualStr) = getPrintable(expected, actual);
                _throw(String.Format(message, expectedStr, actualStr));
            }
            else
            {
                for (int i = 0; i < expected.Length; i ++)
                {
                    var x = expected[i];
                    var y = actual[i];

                    // The loop stops at the first mismatch only by throwing; with throwing
                    // disabled, each differing pair is logged and reported on its own, with the
                    // two elements in the message rather than the arrays.
                    if (x == null ? y != null : !x.Equals(y))
                    {
                        _throw(String.Format(message, x, y));
                    }
                }    
            }
            
            return actual;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void equalsWithOrder<T>(System.Collections.Generic.IEnumerable<T> expected, System.Collections.Generic.IEnumerable<T> actual, System.Collections.Generic.IEqualityComparer<T> comparer)
        {
            // SequenceEqual applies the given comparer and enumerates both sequences; a null
            // expected or actual makes LINQ throw ArgumentNullException.
            if (!expected.SequenceEqual(actual, comparer))
            {
                _throw("Expected: [\n" + collectionToString(expected) + "\n], but found: [\n" + collectionToString(actual) + "\n]");
            }
        }

        static string collectionToString<T>(System.Collections.Generic.IEnumerable<T> list)
        {
            // Shows at most ten items, one per line, and then "..."; for example, fifteen items
            // print the first ten followed by "...". Count and Take each enumerate the sequence.
            if (list.Count() > 10)
            {
                return string.Join(",\n", list.Take(10)) + "...";
            }
            return string.Join(",\n", list);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T same<T>(T expected, T actual, string message = "Programmer assertion failed.  Expected {0} and {1} to be the same instance.")
        {
            // Only identity is compared, so two equal but distinct objects fail.
            if (!ReferenceEquals(expected, actual))
            {
                _throw(string.Format(message, expected, actual));
            }

            return actual;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T notSame<T>(T expected, T actual, string message = "Programmer assertion failed.  Expected {0} and {1} to be different instances.")
        {
            if (ReferenceEquals(expected, actual))
            {
                _throw(string.Format(message, expected, actual));
            }

            return actual;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string notEmpty(string o, string message = "String is empty", string code = null)
        {
            // Both null and empty strings fail; a string of only whitespace passes.
            isTrue(!string.IsNullOrEmpty(o), message, code: code);
            return o;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void onlyOneIsTrue(bool a, bool b, string message = "Only one value should be true")
        {
            // This amounts to exclusive or: the check passes only when exactly one of a and b is
            // true, and fails when both are false or both are true.
            if (!(((a && !b) || (!a && b)) && (a || b)))
            {
                _throw(message);
            }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void atMostOneIsTrue(bool a, bool b, string message = "Only one value should be true", string code = null)
        {
            // Unlike onlyOneIsTrue, two false values pass; only two true values fail.
            if (a && b)
            {
                _throw(message, code: code);
            }
        }
        
        /// <summary>
        /// Asserts the given condition is true, but allows it to pass and call the supplied callback if it is
        /// not.  Use this in cases where you suspect something could go wrong, but you want to handle the case
        /// at runtime anyway, but also want a gentle way to find out what's going wrong when this happens until
        /// you fix the issue.
        /// </summary>
        /// <param name="test"></param>
        /// <param name="action"></param>
        /// <param name="message"></param>
        /// <param name="code"></param>
        internal void assertedIf(bool test, Action action, string message = "Value is true", string code = null)
        {
            // The action runs only when test is true. A false test goes through isTrue, which
            // logs, reports and may throw, and the action is not called.
            isTrue(test, message, code: code);

            if (test)
            {
                action();
            }
        }
        
        internal void thisNeverHappens(string message = "This never happens, seriously.", string code = null)
        {
            _throw(message, code: code, additionalStackAdjustment: 2);
        }
        
        internal void thisNeverHappens(Exception exception)
        {
            // The given exception is used as is, with an empty message in the report, and the
            // factory is not called.
            _throw("", exception);
        }
        
        internal T thisNeverReturns<T>(string message = "This never happens, seriously.", string code = null)
        {
            _throw(message, code: code);

            // This line is reached only when throwing is disabled, and default(T) is returned.
            return default(T);
        }
        
        /// <summary>
        /// This is a single call-site of our exception logic,
        /// the logic goes something like this:
        /// <see cref="_throw"/> => 
        /// (log to local logger, send to error/event reporter) => 
        /// (throw exception if throwing enabled)
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void _throw(string message, Exception exceptionOverride = null, int additionalStackAdjustment = 1, string code = null, LoggingLevel? level = null)
        {
            // The factory receives one more than the count passed in, to cover this frame.
            var exc = exceptionOverride ?? exceptionFactory(message, additionalStackAdjustment + 1);
            
            // Logging comes before the throwing decision, so every failure is logged whether or
            // not it is thrown.
            Logger.error(exc, code: code, level: level);
            
            if (exceptionReporter != null)
            {
                // The event name records whether the failure was thrown or let through, and the
                // report helper catches and logs its own errors.
                ExceptionReportHelper.report(exceptionReporter, message,
                    isThrowingEnabled ? "enabled-assert-exception" : "disabled-assert-exception", exc, code: code, additionalStackAdjustment+1);
            }

            if (isThrowingEnabled)
            {
                throw exc;
            }
        }

        (string, string) getPrintable<T>(T expected, T actual)
        {
            var unwrapped = Nullable.GetUnderlyingType(typeof(T));
            
            // JSON is used when T is a non-primitive struct that is not a Nullable, or when T is
            // an array, because && binds tighter than ||. Other types, including strings,
            // primitives, nullables and classes, use ToString, and null stays null.
            var needsSerialized = typeof(T).IsValueType && !typeof(T).IsPrimitive && unwrapped == null || typeof(T).IsArray;

            var expectedStr = needsSerialized ? JsonUtils.serialize(expected) : expected != null ? expected.ToString() : null;
            var actualStr = needsSerialized ? JsonUtils.serialize(actual) : actual != null ? actual.ToString() : null;
            
            return (expectedStr, actualStr);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal T[] empty<T>(T[] actual, string message = "Expected length {1} to be {0}.", string code = null)
        {
            // A null array passes as empty. Example: a three-element array gives "Expected length
            // 3 to be 0.".
            if (actual != null && actual.Length != 0) 
            {
                _throw(String.Format(message, 0, actual.Length), code: code);
            }
            
            return actual;
        }
    }
}
