/*
 * Keeps a fixed-size pool of tokens that are handed out and put back. The constructor fills the
 * queue with size tokens, and reading Token takes one out. Each token carries ReplaceToken, which
 * enqueues a clone of it and fires the new-token callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviTro.Pipeline
{
    internal sealed class TokenProducer
    {
        private readonly Action _newTokenEvent;

        public int TokenCount
        {
            get { return _tokens.Count; }
        }

        public TokenProducer(int size, Action newTokenEvent)
        {
            _newTokenEvent = newTokenEvent;

            Enumerable.Range(1, size).ToList().ForEach(x =>
                {
                    GenerateToken();
                });
        }

        private void GenerateToken()
        {
            Token = new Token(ReplaceToken);
        }

        public Token Token
        {
            get
            {
                Token token;

                lock (((System.Collections.ICollection) _tokens).SyncRoot)
                {
                    // Returns null rather than waiting when the pool is empty.
                    token = _tokens.Count > 0 ? _tokens.Dequeue() : null;
                }

                return token;
            }
            private set
            {
                lock (((System.Collections.ICollection) _tokens).SyncRoot)
                {
                    // Equal tokens are not queued twice, and then no event fires; the callback
                    // runs while the lock is held.
                    if (_tokens.Contains(value) == false)
                    {
                        _tokens.Enqueue(value);

                        if (_newTokenEvent != null)
                            _newTokenEvent();
                    }
                }
            }
        }

        private void ReplaceToken(Token token)
        {
            Token = (Token) token.Clone();
        }

        private readonly Queue<Token> _tokens = new Queue<Token>();
    }
}
