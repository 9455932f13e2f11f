// Stand-in for the iBoxDB embedded database that WorldSave uses: a store folder of one file per
// record, written under the database's folder so a later process reads it back. It keeps the
// record's string and MemoryStream fields, the kinds WorldSaveRecord has.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace iBoxDB.LocalServer
{
    public class DB
    {
        internal string store;
        internal DatabaseConfig config = new DatabaseConfig();

        /// <summary>
        /// A database at address 1 in dir: its store is the folder db1 there.
        /// </summary>
        public DB(string dir)
        {
            store = Path.Combine(Path.GetFullPath(dir), "db1");
        }

        public DatabaseConfig GetConfig() { return config; }

        public AutoBox Open()
        {
            Directory.CreateDirectory(store);
            return new AutoBox(this);
        }

        public void Close() { }
    }

    public class DatabaseConfig
    {
        internal Dictionary<string, string> keyFields = new Dictionary<string, string>();

        /// <summary>
        /// Declares a table whose records are keyed by the field keyField.
        /// </summary>
        public void EnsureTable<T>(string table, string keyField) { keyFields[table] = keyField; }
    }

    public class AutoBox
    {
        DB db;

        internal AutoBox(DB db) { this.db = db; }

        string fileOf(string table, object key)
        {
            string dir = Path.Combine(db.store, table);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, key.ToString());
        }

        /// <summary>
        /// Stores a copy of the record as it is now, in place of any record with the same key.
        /// </summary>
        public bool Replace<T>(string table, T record)
        {
            object key = typeof(T).GetField(db.config.keyFields[table]).GetValue(record);
            using (BinaryWriter w = new BinaryWriter(File.Create(fileOf(table, key))))
            {
                foreach (FieldInfo f in typeof(T).GetFields())
                {
                    object v = f.GetValue(record);
                    w.Write(v != null);
                    if (v is string) w.Write((string)v);
                    if (v is MemoryStream) { byte[] bytes = ((MemoryStream)v).ToArray(); w.Write(bytes.Length); w.Write(bytes); }
                }
            }
            return true;
        }

        /// <summary>
        /// A new record filled from the store, or null when there is none with this key.
        /// </summary>
        public T Get<T>(string table, object key) where T : class, new()
        {
            string file = fileOf(table, key);
            if (!File.Exists(file)) return null;
            T record = new T();
            using (BinaryReader r = new BinaryReader(File.OpenRead(file)))
            {
                foreach (FieldInfo f in typeof(T).GetFields())
                {
                    if (!r.ReadBoolean()) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(record, r.ReadString());
                    if (f.FieldType == typeof(MemoryStream)) f.SetValue(record, new MemoryStream(r.ReadBytes(r.ReadInt32())));
                }
            }
            return record;
        }
    }
}

namespace iBoxDB.LocalServer.IO
{
    public class BoxFileStreamConfig { }
}

namespace BoxSystem.Platform
{
    public class FileAction { }
}

namespace iBoxDB.DBDebug
{
    public static class DDebug
    {
        /// <summary>
        /// Deletes the stores of these addresses under path (the current directory when null).
        /// </summary>
        public static void DeleteDBFiles(long[] addresses, string path, BoxSystem.Platform.FileAction action)
        {
            foreach (long address in addresses)
            {
                string store = Path.Combine(path ?? Directory.GetCurrentDirectory(), "db" + address);
                if (Directory.Exists(store)) Directory.Delete(store, true);
            }
        }
    }
}
