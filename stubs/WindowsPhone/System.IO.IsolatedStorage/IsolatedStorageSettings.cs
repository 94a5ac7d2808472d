// Stand-in for System.IO.IsolatedStorage.IsolatedStorageSettings: the application's settings dictionary.
// Save() writes it to the file "__ApplicationSettings" in the user store (IsolatedStorageFile): the
// assembly-qualified names of the value types, one a line, an empty line, then the dictionary as
// DataContractSerializer XML. The first use of ApplicationSettings reads that file back, so a later
// launch sees what an earlier one saved.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Unlike the phone's class, this one has no Count, Values, Clear or TryGetValue and does not
    /// implement IDictionary, so code using those members does not compile against it.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private static readonly object sync = new object();
        private readonly Dictionary<string, object> values;

        private IsolatedStorageSettings(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (sync)
                {
                    if (applicationSettings == null)
                    {
                        applicationSettings = new IsolatedStorageSettings(Load());
                    }
                    return applicationSettings;
                }
            }
        }

        public object this[string key]
        {
            get { lock (sync) { return values[key]; } }
            set { lock (sync) { values[key] = value; } }
        }

        public ICollection<string> Keys
        {
            // Keys is a copy taken under the lock, so it does not follow later changes, unlike the
            // phone's live key collection.
            get { lock (sync) { return new List<string>(values.Keys); } }
        }

        public bool Contains(string key)
        {
            lock (sync) { return values.ContainsKey(key); }
        }

        public void Add(string key, object value)
        {
            lock (sync) { values.Add(key, value); }
        }

        public bool Remove(string key)
        {
            lock (sync) { return values.Remove(key); }
        }

        /// <summary>
        /// Only this call writes the file; the phone also saves the settings by itself when the app
        /// closes, so values set without Save are not kept here after exit.
        /// </summary>
        public void Save()
        {
            lock (sync)
            {
                var types = new List<Type>();
                foreach (object value in values.Values)
                {
                    AddKnownTypes(value, types);
                }
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (Stream stream = store.OpenFile(FileName, FileMode.Create, FileAccess.Write))
                {
                    var writer = new StreamWriter(stream);
                    foreach (Type type in types)
                    {
                        writer.WriteLine(type.AssemblyQualifiedName);
                    }
                    writer.WriteLine();
                    writer.Flush();
                    new DataContractSerializer(typeof(Dictionary<string, object>), types).WriteObject(stream, values);
                }
            }
        }

        private static Dictionary<string, object> Load()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return new Dictionary<string, object>();
                }
                string text;
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read)))
                {
                    text = reader.ReadToEnd();
                }
                var types = new List<Type>();
                var lines = new StringReader(text);
                string line;
                while (!string.IsNullOrEmpty(line = lines.ReadLine()))
                {
                    Type type = Type.GetType(line);
                    if (type != null)
                    {
                        types.Add(type);
                    }
                }
                using (var xml = new StringReader(lines.ReadToEnd()))
                using (var xmlReader = System.Xml.XmlReader.Create(xml))
                {
                    var serializer = new DataContractSerializer(typeof(Dictionary<string, object>), types);
                    return (Dictionary<string, object>)serializer.ReadObject(xmlReader);
                }
            }
        }

        /// <summary>The runtime types of a value and of the items of a dictionary or list it holds.</summary>
        private static void AddKnownTypes(object value, List<Type> types)
        {
            if (value == null)
            {
                return;
            }
            if (!types.Contains(value.GetType()))
            {
                types.Add(value.GetType());
            }
            if (value is IDictionary dictionary)
            {
                foreach (object item in dictionary.Values)
                {
                    AddKnownTypes(item, types);
                }
            }
            else if (value is IEnumerable list && !(value is string))
            {
                foreach (object item in list)
                {
                    AddKnownTypes(item, types);
                }
            }
        }
    }
}
