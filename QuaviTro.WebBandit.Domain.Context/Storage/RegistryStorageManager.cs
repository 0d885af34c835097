/*
 * Persists objects as strings under the local-machine registry hive. SaveObject serializes or
 * encrypts a value, prepends a fixed prefix, and writes the result through WriteRegistryKey.
 * GetObject reads the string back through ReadRegistryKey, strips that prefix, and then
 * deserializes or decrypts it. The decrypt flag used on read must match the encrypt flag used on
 * save, and both sides take their key from SecurityKey.GetCypherKey. Every method logs its
 * failures and returns false or the type's default value instead of throwing.
 */
using System;
using System.IO;
using System.Security;
using QuaviTro.Framework.ToolBelt.Serialization;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Cryptography;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Cryptographer;
using QuaviTro.WebBandit.Domain.Context.Logging;
using Microsoft.Win32;

namespace QuaviTro.WebBandit.Domain.Context.Storage
{
    public class RegistryStorageManager
    {
        /// <summary>
        /// Marker written in front of every stored payload. GetObject drops this many leading
        /// characters without checking they match, so a value written by other means also loses its
        /// first four characters.
        /// </summary>
        private const string RegistryValuePrefix = "cmd ";

        /// <summary>
        /// Returns a deserialized object from registry
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="subKey">Registry sub key</param>
        /// <param name="name">Registry value key</param>
        /// <param name="decrypt">Should it be decrypted?</param>
        /// <returns>Object or default</returns>
        public T GetObject<T>(string subKey, string name, bool decrypt = false) where T : new()
        {
            try
            {
                // A missing key or value, or a stored value that is not a string, comes back as
                // null here, and the method then returns default(T).
                string value = ReadRegistryKey<string>(subKey, name);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // For example, "cmd " followed by a payload becomes just the payload. A
                    // non-blank value shorter than the prefix makes Substring throw, and the catch
                    // below turns that into default(T).
                    value = value.Substring(RegistryValuePrefix.Length);
                    // Reading an encrypted value with decrypt false, or a plain one with decrypt
                    // true, fails in the catch below and yields default(T).
                    return decrypt
                        ? new Cypher(SecurityKey.GetCypherKey()).Decrypt<T>(value)
                        : Serializer.Deserialize<T>(value);
                }
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            // For reference types default(T) is null despite the new() constraint, so callers
            // receive no fresh instance when the read fails.
            return default(T);
        }

        /// <summary>
        /// Stores an object in registry
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="subKey">Registry sub key</param>
        /// <param name="name">Registry value key</param>
        /// <param name="value">Object to write</param>
        /// <param name="encrypt">Should it be encrypted?</param>
        /// <returns>Determines if object was save or not</returns>
        public bool SaveObject<T>(string subKey, string name, T value, bool encrypt = false) where T : new()
        {
            bool result;

            try
            {
                // A new Cypher is built on each call with the current key. The result is a string
                // either way, and the prefix is added to it next.
                string serializedObject = encrypt ? new Cypher(SecurityKey.GetCypherKey()).Encrypt(value) : Serializer.Serialize(value);
                string entry = string.Format("{0}{1}", RegistryValuePrefix, serializedObject);

                result = WriteRegistryKey(subKey, name, entry);
            }
            catch (Exception ex)
            {
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Writes a registry key to machine
        /// </summary>
        /// <param name="subKey">Registry sub key</param>
        /// <param name="name">Name</param>
        /// <param name="value">Value</param>
        /// <returns>Determines if value was set or not</returns>
        private bool WriteRegistryKey(string subKey, string name, string value)
        {
            bool result;

            try
            {
                // CreateSubKey opens the key or creates it, with read-write access to the subtree.
                // Writing under the local-machine hive generally needs administrative rights, and
                // a refusal lands in the catches below.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                    {
                        key.SetValue(name, value);
                        key.Close();
                        result = true;
                    }
                    else
                    {
                        // A null key returns false without logging anything.
                        result = false;
                    }
                }
            }
            catch (SecurityException ex)
            {
                // All of these catches, including the general one at the end, log the error the
                // same way and return false.
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (UnauthorizedAccessException ex)
            {
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (IOException ex)
            {
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (ArgumentNullException ex)
            {
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (Exception ex)
            {
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Reads a registry key from machine
        /// </summary>
        /// <typeparam name="T">Type of the object to read</typeparam>
        /// <param name="subKey">Registry sub key</param>
        /// <param name="name">Name</param>
        /// <returns>T</returns>
        private T ReadRegistryKey<T>(string subKey, string name) where T : class
        {
            T result;

            try
            {
                //here we make the decision to open the registry as read only.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
                {
                    // OpenSubKey returns null for a missing subkey, which the null-conditional
                    // turns into null. The as cast also yields null when the stored value is not
                    // of type T.
                    result = key?.GetValue(name) as T;
                }
            }
            catch (SecurityException ex)
            {
                // Because T is constrained to a class, default(T) is null in every one of these
                // catches.
                result = default(T);
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (UnauthorizedAccessException ex)
            {
                result = default(T);
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (IOException ex)
            {
                result = default(T);
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (ArgumentNullException ex)
            {
                result = default(T);
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            catch (Exception ex)
            {
                result = default(T);
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            return result;
        }
    }
}
