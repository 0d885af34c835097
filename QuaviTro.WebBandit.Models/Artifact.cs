namespace QuaviTro.WebBandit.Models
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Equality and hash code both depend only on Value, so artifacts with the same text count as
    /// duplicates. Value is settable, so changing it while the artifact sits in a hashed set or
    /// dictionary leaves it under the wrong hash.
    /// </summary>
    [Serializable]
    public class Artifact : IArtifact, IEquatable<IArtifact>
    {
        #region IEquatable Implimentation

        /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(IArtifact other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Ordinal, case-sensitive comparison; two artifacts whose Value is null are equal.
            return string.Equals(Value, other.Value);
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <filterpriority>2</filterpriority>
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

            // This overload requires the exact same runtime type, whereas Equals(IArtifact)
            // compares any IArtifact by Value alone.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((IArtifact)obj);
        }

        /// <summary>Serves as a hash function for a particular type.</summary>
        /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // A null Value hashes to 0, which matches two null Values comparing equal.
            return (Value != null ? Value.GetHashCode() : 0);
        }

        /// <summary>Indicates whether two artifacts are equal.</summary>
        /// <returns>true if <paramref name="left" /> is equal to <paramref name="right" />; otherwise, false.</returns>
        /// <param name="left">The first artifact.</param>
        /// <param name="right">The second artifact.</param>
        public static bool operator ==(Artifact left, Artifact right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is. Otherwise it calls the virtual Equals(object). Using == here would call this
            // operator again.
            return Equals(left, right);
        }

        /// <summary>Indicates whether two artifacts are not equal.</summary>
        /// <returns>true if <paramref name="left" /> is not equal to <paramref name="right" />; otherwise, false.</returns>
        /// <param name="left">The first artifact.</param>
        /// <param name="right">The second artifact.</param>
        public static bool operator !=(Artifact left, Artifact right)
        {
            return !Equals(left, right);
        }

        #endregion

        public Artifact(string value)
        {
            Value = value;
        }

        public string Value
        { get; set; }

        public virtual string ToJson()
        {
            // Serializes the runtime type, so public properties added by a subclass are included.
            return JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            // Returns null when Value is null.
            return Value;
        }
    }
}
