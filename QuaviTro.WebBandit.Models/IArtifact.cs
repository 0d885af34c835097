/*
 * A mined string value that compares for equality and renders itself as JSON.
 */
using System;

namespace QuaviTro.WebBandit.Models
{
    public interface IArtifact : IEquatable<IArtifact>
    {
        string Value    { get; set; }

        string ToJson   ();
    }
}
