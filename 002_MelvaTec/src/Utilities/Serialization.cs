using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelvaTec.Utilities
{
	/// <summary>
	/// Serialization utility functions
	/// </summary>
    public class Serialization
    {
        public Serialization()
        {
        }

        #region Static methods

        #region GetPath
        /// <summary>
        /// This overload takes no folder argument. The two-argument form takes the folder
        /// explicitly.
        /// </summary>
        public static string GetPath(string filename)
        {
            return GetPath("", filename);
        }

        public static string GetPath(string folder, string filename)
        {
            string path = Path.Combine(Utility.DataFolder, folder);
            Directory.CreateDirectory(path);
            return Path.Combine(path, filename);
        }
        #endregion

        #region Load<T>
        /// <summary>
        /// Loads an XML serialized object from disk
        /// </summary>
        /// <typeparam name="T">Type of object being loaded</typeparam>
        /// <param name="folder"></param>
        /// <param name="filename">Filename</param>
        /// <returns>Deserialized object</returns>
        public static T Load<T>(string folder, string filename)
        {
            string path = GetPath(folder, filename);
            if (!File.Exists(path))
                return default(T);
            using (FileStream stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

		/// <summary>
		/// Loads an XML serialized object from disk
		/// </summary>
		/// <typeparam name="T">Type of object being loaded</typeparam>
		/// <param name="filename">Filename</param>
		/// <returns>Deserialized object</returns>
        public static T Load<T>(string filename)
        {
            return Load<T>("", filename);
        }
        #endregion

        #region LoadBinary<T>
        /// <summary>
        /// Loads a binary serialized object from disk
        /// </summary>
        /// <typeparam name="T">Type of object being loaded</typeparam>
        /// <param name="filename">Filename</param>
        /// <returns>Deserialized object</returns>
        public static T LoadBinary<T>(string filename)
        {
            return LoadBinary<T>("", filename);
        }

        /// <summary>
        /// Loads a binary serialized file from disk
        /// </summary>
        /// <typeparam name="T">Type of serialized object</typeparam>
        /// <param name="folder"></param>
        /// <param name="filename">Filename without folder</param>
        /// <returns>Deserialized file</returns>
        private static T LoadBinary<T>(string folder, string filename)
        {
            string path = GetPath(folder, filename);
            if (!File.Exists(path))
                return default(T);
            using (FileStream stream = File.OpenRead(path))
                return (T)new BinaryFormatter().Deserialize(stream);
        }
        #endregion

        #region LoadDictionaryBinary
        /// <summary>
        /// Loads a binary serialized dictionary
        /// </summary>
        /// <typeparam name="TKey">Type of dictionary keys</typeparam>
        /// <typeparam name="TValue">Type of dictionary values</typeparam>
        /// <param name="folder"></param>
        /// <param name="filename">Filename</param>
        /// <returns>Deserialized dictionary</returns>
        public static Dictionary<TKey, TValue> LoadDictionaryBinary<TKey, TValue>(string folder, string filename)
        {
            return LoadBinary<Dictionary<TKey, TValue>>(folder, filename);
        }

        /// <summary>
        /// Loads a binary serialized dictionary
        /// </summary>
        /// <typeparam name="TKey">Type of dictionary keys</typeparam>
        /// <typeparam name="TValue">Type of dictionary values</typeparam>
        /// <param name="filename">Filename</param>
        /// <returns>Deserialized dictionary</returns>
        public static Dictionary<TKey, TValue> LoadDictionaryBinary<TKey, TValue>(string filename)
        {
            return LoadDictionaryBinary<TKey, TValue>("", filename);
        }
        #endregion

        #region Save<T>
        /// <summary>
        /// Saves an object as XML serialized data
        /// </summary>
        /// <typeparam name="T">Type of object being serialized</typeparam>
        /// <param name="folder"></param>
        /// <param name="filename">Filename</param>
        /// <param name="o">Object to save</param>
        public static void Save<T>(string folder, string filename, T o)
        {
            using (FileStream stream = File.Create(GetPath(folder, filename)))
                new XmlSerializer(typeof(T)).Serialize(stream, o);
        }

		/// <summary>
		/// Saves an object as XML serialized data
		/// </summary>
		/// <typeparam name="T">Type of object being serialized</typeparam>
		/// <param name="filename">Filename</param>
		/// <param name="o">Object to save</param>
        public static void Save<T>(string filename, T o)
        {
            Save("", filename, o);
        }
        #endregion

        #region SaveBinary<T>
        /// <summary>
        /// Serializes an object to binary format
        /// </summary>
        /// <typeparam name="T">Type of object to serialize</typeparam>
        /// <param name="filename">Filename</param>
        /// <param name="o">Object to serialize</param>
        public static void SaveBinary<T>(string filename, T o)
        {
            SaveBinary("", filename, o);
        }

        /// <summary>
        /// This folder overload has no doc comment. Its parameters match the other folder
        /// overloads.
        /// </summary>
        public static void SaveBinary<T>(string folder, string filename, T o)
        {
            using (FileStream stream = File.Create(GetPath(folder, filename)))
                new BinaryFormatter().Serialize(stream, o);
        }
        #endregion

        #region SaveDictionaryBinary
        /// <summary>
        /// Serializes a dictionary
        /// </summary>
        /// <typeparam name="TKey">Type of dictionary keys</typeparam>
        /// <typeparam name="TValue">Type of dictionary values</typeparam>
        /// <param name="folder"></param>
        /// <param name="filename">Filename</param>
        /// <param name="o">Dictionary to serialize</param>
        public static void SaveDictionaryBinary<TKey, TValue>(string folder, string filename, Dictionary<TKey, TValue> o)
        {
            SaveBinary(folder, filename, o);
        }

        /// <summary>
        /// This is the counterpart of LoadDictionaryBinary(string).
        /// </summary>
        public static void SaveDictionaryBinary<TKey, TValue>(string filename, Dictionary<TKey, TValue> o)
        {
            SaveDictionaryBinary("", filename, o);
        }
        #endregion

        #endregion
    }
}
