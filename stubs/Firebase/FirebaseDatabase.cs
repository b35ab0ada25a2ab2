// Stand-in for Firebase Realtime Database: one JSON tree kept in persistentDataPath/firebase-db.json, read and written per call;
// a transaction reads, changes and writes its node in one call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        /// <summary>
        /// Any segment becomes a key here, including characters such as '.', '#', '$', '[' or ']',
        /// which Firebase rejects in database paths.
        /// </summary>
        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(Split(path));
        }

        internal static string[] Split(string path)
        {
            return (path ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "firebase-db.json"); }
        }

        internal static JsonNode Load()
        {
            return File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) : null;
        }

        internal static void Save(JsonNode root)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, root == null ? "null" : root.ToJsonString());
        }

        internal static JsonNode Find(JsonNode node, string[] path)
        {
            foreach (string key in path)
            {
                node = node is JsonObject obj && obj.TryGetPropertyValue(key, out JsonNode child) ? child : null;
                if (node == null)
                    return null;
            }
            return node;
        }

        // Puts value (null removes) at path and returns the new root; missing or leaf parents become objects.
        internal static JsonNode Put(JsonNode root, string[] path, JsonNode value)
        {
            if (path.Length == 0)
                return value;

            JsonObject top = root as JsonObject ?? new JsonObject();
            JsonObject parent = top;
            for (int i = 0; i < path.Length - 1; i++)
            {
                if (!(parent[path[i]] is JsonObject child))
                {
                    child = new JsonObject();
                    parent[path[i]] = child;
                }
                parent = child;
            }

            string last = path[path.Length - 1];
            if (value == null)
                parent.Remove(last);
            else
                parent[last] = value;
            return top;
        }
    }

    public sealed class DatabaseReference
    {
        private readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public SyncTask<DataSnapshot> GetValueAsync()
        {
            return new SyncTask<DataSnapshot>(() => new DataSnapshot(FirebaseDatabase.Find(FirebaseDatabase.Load(), path)));
        }

        public SyncTask SetValueAsync(object value)
        {
            return Write(() => JsonSerializer.SerializeToNode(value));
        }

        public SyncTask SetRawJsonValueAsync(string json)
        {
            return Write(() => JsonNode.Parse(json));
        }

        // The handler changes a copy of the node; a success writes it back, an abort faults the task.
        public SyncTask<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            return new SyncTask<DataSnapshot>(() =>
            {
                JsonNode root = FirebaseDatabase.Load();
                JsonObject holder = new JsonObject { ["v"] = FirebaseDatabase.Find(root, path)?.DeepClone() };
                // The handler runs once on the value stored in the file; Firebase may call it
                // several times, the first time often with a cached or null value.
                if (!transaction(new MutableData(holder, new[] { "v" })).Committed)
                    throw new InvalidOperationException("The transaction was aborted.");
                FirebaseDatabase.Save(FirebaseDatabase.Put(root, path, holder["v"]?.DeepClone()));
                return new DataSnapshot(holder["v"]);
            });
        }

        private SyncTask Write(Func<JsonNode> value)
        {
            return new SyncTask(() => FirebaseDatabase.Save(FirebaseDatabase.Put(FirebaseDatabase.Load(), path, value())));
        }
    }

    public sealed class MutableData
    {
        private readonly JsonObject holder;
        private readonly string[] path;

        internal MutableData(JsonObject holder, string[] path)
        {
            this.holder = holder;
            this.path = path;
        }

        public object Value
        {
            get { return DataSnapshot.ToValue(FirebaseDatabase.Find(holder, path)); }
            set { FirebaseDatabase.Put(holder, path, value == null ? null : JsonSerializer.SerializeToNode(value)); }
        }

        public MutableData Child(string path)
        {
            string[] child = FirebaseDatabase.Split(path);
            string[] full = new string[this.path.Length + child.Length];
            this.path.CopyTo(full, 0);
            child.CopyTo(full, this.path.Length);
            return new MutableData(holder, full);
        }
    }

    public sealed class TransactionResult
    {
        internal bool Committed { get; private set; }

        /// <summary>
        /// The data argument is ignored, unlike Firebase, which commits the MutableData passed
        /// here. The node written back is whatever the handler set through the MutableData it was
        /// given.
        /// </summary>
        public static TransactionResult Success(MutableData data)
        {
            return new TransactionResult { Committed = true };
        }

        public static TransactionResult Abort()
        {
            return new TransactionResult();
        }
    }

    public sealed class DataSnapshot
    {
        private readonly JsonNode node;

        internal DataSnapshot(JsonNode node)
        {
            this.node = node;
        }

        // Leaves give string, long, double or bool; objects a Dictionary<string, object>; arrays a List<object>.
        public object Value
        {
            get { return ToValue(node); }
        }

        public bool HasChild(string path)
        {
            return FirebaseDatabase.Find(node, FirebaseDatabase.Split(path)) != null;
        }

        public DataSnapshot Child(string path)
        {
            return new DataSnapshot(FirebaseDatabase.Find(node, FirebaseDatabase.Split(path)));
        }

        // An empty location is the JSON null, as the database writes it.
        public string GetRawJsonValue()
        {
            return node == null ? "null" : node.ToJsonString();
        }

        internal static object ToValue(JsonNode n)
        {
            if (n == null)
                return null;

            if (n is JsonObject obj)
            {
                var dict = new Dictionary<string, object>();
                foreach (KeyValuePair<string, JsonNode> pair in obj)
                    dict[pair.Key] = ToValue(pair.Value);
                return dict;
            }

            if (n is JsonArray array)
            {
                var list = new List<object>();
                foreach (JsonNode item in array)
                    list.Add(ToValue(item));
                return list;
            }

            switch (n.GetValueKind())
            {
                case JsonValueKind.String:
                    return n.GetValue<string>();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return n.AsValue().TryGetValue(out long whole) ? whole : (object)n.GetValue<double>();
            }
        }
    }
}
