using System;
using System.Globalization;

namespace SimpleSharingExtensions
{
    /// <summary>
    /// A point in time in the W3C date-time form, such as 2026-12-14T11:32:43Z or
    /// 2026-12-14T12:32:43.5+01:00. Values are compared by instant; the default is MinValue.
    /// </summary>
    public struct W3CDateTime
    {
        public static readonly W3CDateTime MinValue = new W3CDateTime(DateTimeOffset.MinValue);
        public static readonly W3CDateTime MaxValue = new W3CDateTime(DateTimeOffset.MaxValue);

        private DateTimeOffset value;

        private W3CDateTime(DateTimeOffset value)
        {
            this.value = value;
        }

        public static W3CDateTime Now
        {
            get { return new W3CDateTime(DateTimeOffset.Now); }
        }

        public static W3CDateTime Parse(string text)
        {
            return new W3CDateTime(DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal));
        }

        /// <summary>
        /// Writes the instant in UTC with every non-zero digit of its fraction of a second, so
        /// Parse gives back an equal value.
        /// </summary>
        public override string ToString()
        {
            return value.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);
        }

        public W3CDateTime Subtract(TimeSpan timeSpan)
        {
            return new W3CDateTime(value.Subtract(timeSpan));
        }

        public override bool Equals(object obj)
        {
            return obj is W3CDateTime && value == ((W3CDateTime) obj).value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public static bool operator ==(W3CDateTime left, W3CDateTime right)
        {
            return left.value == right.value;
        }

        public static bool operator !=(W3CDateTime left, W3CDateTime right)
        {
            return left.value != right.value;
        }

        public static bool operator <(W3CDateTime left, W3CDateTime right)
        {
            return left.value < right.value;
        }

        public static bool operator >(W3CDateTime left, W3CDateTime right)
        {
            return left.value > right.value;
        }

        public static bool operator <=(W3CDateTime left, W3CDateTime right)
        {
            return left.value <= right.value;
        }

        public static bool operator >=(W3CDateTime left, W3CDateTime right)
        {
            return left.value >= right.value;
        }
    }
}
