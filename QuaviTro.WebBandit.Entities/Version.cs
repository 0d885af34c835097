using System.Globalization;

namespace QuaviTro.WebBandit.Entities
{
    /// <summary>
    ///     Class for version information that allows a nicer way to express your software version.
    /// </summary>
    public class Version : Framework.Entity, System.IEquatable<Version>
    {
        /// <summary>
        ///     Major is the first number in the version.
        /// </summary>
        public int Major { get; set; }
        /// <summary>
        ///     Minor is the second number in the version.
        /// </summary>
        public int Minor { get; set; }
        /// <summary>
        ///     BuildCounter is the third number in the version.
        /// </summary>
        public int BuildCounter { get; set; }
        /// <summary>
        ///     Revision is the fourth number in the version.
        /// </summary>
        public int Revision { get; set; }
        /// <summary>
        ///     Created is when the version was released.
        /// </summary>
        public System.DateTime Created { get; set; }

        /// <summary>
        /// Gets the version from string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns></returns>
        public static Version GetFromString(string value, string delimiter = ".")
        {
            // value must not be null. Splitting keeps empty entries, so an empty segment reaches
            // int.Parse and throws.
            var versionArray = value.Split(new[] { delimiter }, System.StringSplitOptions.None);
            
            var result = new Version();
            if (versionArray.Length > 0)
                result.Major = int.Parse(versionArray[0]);
            if (versionArray.Length > 1)
                result.Minor = int.Parse(versionArray[1]);
            if (versionArray.Length > 2)
                result.BuildCounter = int.Parse(versionArray[2]);
            if (versionArray.Length > 3)
                result.Revision = int.Parse(versionArray[3]);

            return result;
        }
        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as Version);
        }
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // The base hash is mixed in because Equals also requires base.Equals. Equal
                // versions therefore always hash alike.
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ Major.GetHashCode();
                hashCode = (hashCode * 397) ^ Minor.GetHashCode();
                hashCode = (hashCode * 397) ^ BuildCounter.GetHashCode();
                hashCode = (hashCode * 397) ^ Revision.GetHashCode();
                return hashCode;
            }
        }
        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // This always writes all four parts, including zeros, joined by dots. It uses the
            // current culture's integer formatting.
            return $"{Major}.{Minor}.{BuildCounter}.{Revision}";
        }
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(Version other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // All four parts and the base entity equality must match for two versions to be equal.
            return base.Equals(other) && Major == other.Major && Minor == other.Minor && BuildCounter == other.BuildCounter && Revision == other.Revision;
        }
        /// <summary>
        /// Determines whether two versions are equal.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(Version left, Version right)
        {
            // The static object.Equals returns true when both operands are null and false when
            // only one is, before it calls the instance Equals.
            return Equals(left, right);
        }

        public static bool operator !=(Version left, Version right)
        {
            return !Equals(left, right);
        }
        /// <summary>
        /// Determines whether the left version is greater than the right version.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator</returns>
        public static bool operator >(Version left, Version right)
        {
            var stringLeft = $"{left.Major.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}{left.Minor.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}{left.BuildCounter.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}{left.Revision.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}";
            var stringRight = $"{right.Major.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}{right.Minor.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}{right.BuildCounter.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}{right.Revision.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')}";
            
            // Each part is padded to the ten digits an int can have, so both strings have the same
            // length, and comparing them digit by digit orders the versions part by part.
            return string.CompareOrdinal(stringLeft, stringRight) > 0;
        }
        /// <summary>
        /// Determines whether the left version is less than the right version.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The Result of the operator.</returns>
        public static bool operator <(Version left, Version right)
        {
            // Less-than is defined by swapping the operands of greater-than, so both operators
            // always agree.
            return right > left;
        }
        /// <summary>
        /// Gets a shortened three-part version number.
        /// </summary>
        public string ToFriendlyVersionNumber()
        {
            // Minor is checked for zero first to avoid a DivideByZeroException. Otherwise the
            // third part is BuildCounter / Minor / 50 with integer division, so 1.2.300.x gives
            // 300 / 2 / 50 = 3, shown as "1.2.3".
            return $"{Major}.{Minor}.{(Minor == 0 ? 0 : (BuildCounter / Minor / 50))}";
        }
        /// <summary>
        /// Gets a shortened three-part version number.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        public static string ToFriendlyVersionNumber(System.Version version)
        {
            // Same rule as the instance overload, using the framework version's Build. version
            // must not be null.
            return $"{version.Major}.{version.Minor}.{(version.Minor == 0 ? 0 : (version.Build / version.Minor / 50))}";
        }
    }

}
