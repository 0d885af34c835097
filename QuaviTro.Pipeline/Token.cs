using System;

namespace QuaviTro.Pipeline
{
    /// <summary>
    /// Admits one task to run. TokenProducer hands it out; disposing it hands it back through the
    /// callback it was made with, so the next task can start.
    /// </summary>
    internal sealed class Token : IDisposable, ICloneable
    {
        private readonly Action<Token> _returnToken;
        private int _disposed;

        /// <summary>
        /// Creates a token that calls <paramref name="returnToken"/> with itself when disposed.
        /// </summary>
        public Token(Action<Token> returnToken)
        {
            _returnToken = returnToken;
        }

        /// <summary>
        /// Returns a new token that hands itself back through the same callback.
        /// </summary>
        public object Clone()
        {
            return new Token(_returnToken);
        }

        /// <summary>
        /// Hands the token back once; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (System.Threading.Interlocked.Exchange(ref _disposed, 1) == 0 && _returnToken != null)
                _returnToken(this);
        }
    }
}
