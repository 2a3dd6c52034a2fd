// Stand-in for Hive's storage (Hive.IO.StorageFiles, Hive.IO.DataProviders, Hive.Serializers): a
// JSON file per type under the storage path, read with Newtonsoft and written when the app pauses.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Hive.IO.StorageFiles
{
    public abstract class StorageFileSingleton<T> where T : StorageFileSingleton<T>, new()
    {
        private static T _instance;

        static StorageFileSingleton()
        {
            Engine.Resetting += () => _instance = null;
        }

        private static string FilePath => HiveFoundation.Instance.InternalStoragePath + "/" + typeof(T).Name + ".json";

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var provider = new DataProviders.CommonFileSystemDataProvider();
                    var loaded = provider.FileExists(FilePath);
                    using (var stream = loaded ? provider.OpenFile(FilePath) : null)
                    {
                        _instance = loaded ? (T)new Serializers.NewtonsoftJsonSerializer().Deserialize(stream, typeof(T)) : new T();
                    }

                    HiveFoundation.Instance.Pause += _instance.Save;
                    if (loaded)
                    {
                        _instance.OnAfterLoad();
                    }
                    else
                    {
                        _instance.ResetToDefault();
                    }
                }

                return _instance;
            }
        }

        public void Save()
        {
            using (var stream = new DataProviders.CommonFileSystemDataProvider().CreateFile(FilePath))
            {
                new Serializers.NewtonsoftJsonSerializer().Serialize(stream, this);
            }
        }

        public virtual void ResetToDefault()
        {
        }

        protected virtual void OnAfterLoad()
        {
        }
    }
}

namespace Hive.IO.DataProviders
{
    public class CommonFileSystemDataProvider
    {
        public Stream CreateFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return File.Create(path);
        }

        public Stream OpenFile(string path) => File.OpenRead(path);

        public bool FileExists(string path) => File.Exists(path);
    }
}

namespace Hive.Serializers
{
    public class NewtonsoftJsonSerializer
    {
        public void Serialize(Stream stream, object value)
        {
            using (var writer = new StreamWriter(stream))
            {
                JsonSerializer.CreateDefault().Serialize(writer, value);
            }
        }

        public object Deserialize(Stream stream, Type type)
        {
            using (var reader = new StreamReader(stream))
            {
                return JsonSerializer.CreateDefault().Deserialize(reader, type);
            }
        }
    }
}
