/*
 * Reads and writes objects as text files, using Serializer or, when asked, Cypher with the key
 * from SecurityKey.GetCypherKey(). Each method catches every exception itself. It logs the message
 * as an Error EventEntry and the full exception text through DataRegistrar.SystemLog, then signals
 * failure through its return value instead of throwing.
 */
using System;
using System.IO;
using QuaviTro.Framework.ToolBelt.Serialization;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Cryptography;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Cryptographer;
using QuaviTro.WebBandit.Domain.Context.Logging;

namespace QuaviTro.WebBandit.Domain.Context.Storage {
    public class LocalStorageManager {
        /// <summary>
        /// Returns default(T) both for a missing file and for a read or decode failure. For
        /// reference types that is null, so callers cannot tell the two cases apart.
        /// </summary>
        public T GetObject<T>( string filename, bool decrypt = false ) where T : new() {
            try {
                if( File.Exists( filename ) ) {
                    using( var fileReader = new StreamReader( filename ) ) {
                        var json = fileReader.ReadToEnd();

                        // A file saved with encrypt set must be read with decrypt set, because the
                        // text goes to Cypher rather than to Serializer.
                        if( decrypt )
                            return new Cypher( SecurityKey.GetCypherKey() ).Decrypt<T>( json );

                        return Serializer.Deserialize<T>( json );
                    }
                }
            }
            catch( Exception ex ) {
                Locator<EventLogManager>.Value.Add( new EventEntry( EventType.Error, ex.Message ) );
                Locator<DataRegistrar>.Value.SystemLog( ex.ToString() );
            }

            return default(T);
        }

        /// <summary>
        /// The text is built before the file is opened, so an encoding failure leaves any existing
        /// file untouched. FileMode.Create then creates the file or truncates it.
        /// </summary>
        public bool SaveObject<T>( string filename, T data, bool encrypt = false ) where T : new() {
            try {
                var json = encrypt ? new Cypher( SecurityKey.GetCypherKey() ).Encrypt<T>( data ) : Serializer.Serialize( data );
                using( var fileStream = File.Open( filename, FileMode.Create ) ) {
                    using( var fileWriter = new StreamWriter( fileStream ) ) {
                        fileWriter.Write( json );
                    }
                }
                return true;
            }
            catch( Exception ex ) {
                Locator<EventLogManager>.Value.Add( new EventEntry( EventType.Error, ex.Message ) );
                Locator<DataRegistrar>.Value.SystemLog( ex.ToString() );
            }

            return false;
        }

        /// <summary>
        /// The caller writes through the supplied StreamWriter, which is closed when the using
        /// blocks end. Failures are logged but not reported back.
        /// </summary>
        public void SaveStream( string filename, Action<StreamWriter> saveData ) {
            try {
                using( var fileStream = File.Open( filename, FileMode.Create ) ) {
                    using( var fileWriter = new StreamWriter( fileStream ) ) {
                        saveData( fileWriter );
                    }
                }
            }
            catch( Exception ex ) {
                Locator<EventLogManager>.Value.Add( new EventEntry( EventType.Error, ex.Message ) );
                Locator<DataRegistrar>.Value.SystemLog( ex.ToString() );
            }
        }
    }
}
