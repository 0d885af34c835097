/*
 * Wraps a single string, possibly null, in a reference type with value equality, so URL entries in
 * the model's lists compare by text rather than by instance. Equals, GetHashCode and the == and !=
 * operators agree: equal Value strings, compared ordinally and case-sensitively, mean equal
 * objects, and two null Values count as equal.
 */
using System;

namespace QuaviTro.WebBandit.Models.ValueTypes
{
    public class StringValue : IEquatable<StringValue>
    {
        #region Constructors

        public StringValue()
            : this(null)
        {
        }

        public StringValue(string s)
        {
            Value = s;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Settable after construction; changing it while the instance is held in a hashed
        /// collection changes its hash code.
        /// </summary>
        public string Value { get; set; }

        #endregion Properties

        #region Public Methods

        public override string ToString()
        {
            return Value;
        }

        public bool Equals(StringValue other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // string.Equals is ordinal and case-sensitive, and it returns true when both strings
            // are null.
            return string.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so a derived instance never equals a plain
            // StringValue here.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((StringValue)obj);
        }

        public override int GetHashCode()
        {
            if (Value == null)
            {
                // Null maps to 0, consistent with two null Values being equal.
                return 0;
            }
            return Value.GetHashCode();
        }

        public static bool operator ==(StringValue left, StringValue right)
        {
            // object.Equals handles a null on either side, then calls the overridden
            // Equals(object).
            return Equals(left, right);
        }

        public static bool operator !=(StringValue left, StringValue right)
        {
            return !Equals(left, right);
        }

        #endregion Public Methods
    }
}
