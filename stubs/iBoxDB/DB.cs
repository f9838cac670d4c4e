// Stand-in for iBoxDB (not served by any registry): a small embedded store. Each table keeps its rows
// under the key fields EnsureTable names; every write is appended as one JSON line to the file of
// its database number under the Root folder, and Open replays that file (then rewrites it compactly).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace iBoxDB.LocalServer
{
    /// <summary>
    /// 数据库：编号对应 Root 下的一个文件
    /// </summary>
    public class DB : IDisposable
    {
        private static string root = "";
        private readonly string file;
        private readonly DatabaseConfig config = new DatabaseConfig();
        private AutoBox box;

        public DB(long address)
        {
            file = FileOf(address);
        }

        public static void Root(string path)
        {
            root = path;
        }

        internal static string FileOf(long address)
        {
            return Path.Combine(root, "db" + address + ".jsonl");
        }

        public DatabaseConfig GetConfig()
        {
            return config;
        }

        /// <summary>
        /// 打开数据库，读回文件里的行（mode 在这里不用）
        /// </summary>
        public AutoBox Open(long mode)
        {
            Close();
            box = new AutoBox(config, file);
            return box;
        }

        public bool IsClosed()
        {
            return box == null;
        }

        public void Close()
        {
            if (box != null) box.Closed = true;
            box = null;
        }

        public void Dispose()
        {
            Close();
        }

        public class AutoBox : iBoxDB.LocalServer.AutoBox
        {
            internal AutoBox(DatabaseConfig config, string file) : base(config, file)
            {
            }
        }
    }

    /// <summary>
    /// 表的定义：行的类型和主键字段
    /// </summary>
    public class DatabaseConfig
    {
        internal readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        internal readonly Dictionary<string, string[]> Keys = new Dictionary<string, string[]>();

        public void EnsureTable<T>(string table, params string[] keyNames)
        {
            Types[table] = typeof(T);
            Keys[table] = keyNames;
        }
    }

    /// <summary>
    /// 打开的数据库：查询和增删改
    /// </summary>
    public class AutoBox
    {
        private static readonly Regex Query = new Regex(@"^\s*from\s+(\w+)(?:\s+where\s+(.+?))?(?:\s+order\s+by\s+(.+?))?(?:\s+limit\s+(\d+)\s*,\s*(\d+))?\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Condition = new Regex(@"^\s*(\w+)\s*==?\s*\?\s*$");
        private readonly DatabaseConfig config;
        private readonly string file;
        private readonly Dictionary<string, Dictionary<string, JObject>> data = new Dictionary<string, Dictionary<string, JObject>>();
        internal bool Closed;

        internal AutoBox(DatabaseConfig config, string file)
        {
            this.config = config;
            this.file = file;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            var read = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
                {
                    JObject write = JsonConvert.DeserializeObject<JObject>(line, read);
                    Apply((string)write["t"], (string)write["k"], write["r"] as JObject);
                }
            }
            File.WriteAllLines(file, data.SelectMany(t => t.Value.Select(r => Line(t.Key, r.Key, r.Value))));
        }

        /// <summary>
        /// from T [where F==? &amp; G=? ...] [order by F [desc], G ...] [limit start,count]
        /// </summary>
        public IEnumerable<V> Select<V>(string sql, params object[] args)
        {
            Match m = Query.Match(sql);
            if (!m.Success) throw new ArgumentException("unsupported query: " + sql);
            string table = m.Groups[1].Value;
            lock (data)
            {
                Type type = TypeOf(table);
                IEnumerable<JObject> rows = RowsOf(table).Values;
                int next = 0;
                if (m.Groups[2].Success)
                {
                    foreach (string part in m.Groups[2].Value.Split('&'))
                    {
                        Match c = Condition.Match(part);
                        if (!c.Success) throw new ArgumentException("unsupported condition: " + part);
                        string field = c.Groups[1].Value;
                        object wanted = As(args[next++], FieldOf(type, field).PropertyType);
                        rows = rows.Where(r => Equals(Value(r, type, field), wanted)).ToList();
                    }
                }
                // 排序字段之后按主键排，结果次序固定
                var order = new List<KeyValuePair<string, int>>();
                if (m.Groups[3].Success)
                {
                    foreach (string part in m.Groups[3].Value.Split(','))
                    {
                        string[] words = part.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        FieldOf(type, words[0]);
                        bool desc = words.Length > 1 && words[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                        order.Add(new KeyValuePair<string, int>(words[0], desc ? -1 : 1));
                    }
                }
                order.AddRange(config.Keys[table].Select(k => new KeyValuePair<string, int>(k, 1)));
                List<JObject> list = rows.ToList();
                list.Sort((a, b) =>
                {
                    foreach (var o in order)
                    {
                        int c = Comparer<object>.Default.Compare(Value(a, type, o.Key), Value(b, type, o.Key));
                        if (c != 0) return c * o.Value;
                    }
                    return 0;
                });
                if (m.Groups[4].Success)
                {
                    list = list.Skip(int.Parse(m.Groups[4].Value)).Take(int.Parse(m.Groups[5].Value)).ToList();
                }
                return list.Select(r => r.ToObject<V>()).ToList();
            }
        }

        /// <summary>
        /// 按主键取一行，没有则为 null
        /// </summary>
        public V SelectKey<V>(string table, params object[] key)
        {
            lock (data)
            {
                JObject row;
                return RowsOf(table).TryGetValue(KeyOf(table, key), out row) ? row.ToObject<V>() : default(V);
            }
        }

        /// <summary>
        /// 插入，主键已存在则什么都不插入并返回 false
        /// </summary>
        public bool Insert<V>(string table, params V[] values)
        {
            return Write(table, values, false);
        }

        /// <summary>
        /// 更新，主键不存在则什么都不改并返回 false
        /// </summary>
        public bool Update<V>(string table, params V[] values)
        {
            return Write(table, values, true);
        }

        /// <summary>
        /// 按主键删除，不存在则返回 false
        /// </summary>
        public bool Delete(string table, params object[] key)
        {
            lock (data)
            {
                string k = KeyOf(table, key);
                if (!RowsOf(table).ContainsKey(k)) return false;
                Save(table, k, null);
                return true;
            }
        }

        private bool Write<V>(string table, V[] values, bool existing)
        {
            lock (data)
            {
                Type type = TypeOf(table);
                List<JObject> rows = values.Select(v => JObject.FromObject(v)).ToList();
                List<string> keys = rows.Select(r => Key(config.Keys[table].Select(f => Value(r, type, f)))).ToList();
                if (keys.Distinct().Count() != keys.Count || keys.Any(k => RowsOf(table).ContainsKey(k) != existing)) return false;
                for (int i = 0; i < rows.Count; i++) Save(table, keys[i], rows[i]);
                return true;
            }
        }

        private void Save(string table, string key, JObject row)
        {
            Apply(table, key, row);
            File.AppendAllText(file, Line(table, key, row) + "\n");
        }

        private void Apply(string table, string key, JObject row)
        {
            Dictionary<string, JObject> rows;
            if (!data.TryGetValue(table, out rows)) data[table] = rows = new Dictionary<string, JObject>();
            if (row == null) rows.Remove(key);
            else rows[key] = row;
        }

        private static string Line(string table, string key, JObject row)
        {
            var write = new JObject { ["t"] = table, ["k"] = key, ["r"] = (JToken)row ?? JValue.CreateNull() };
            return write.ToString(Formatting.None);
        }

        private Dictionary<string, JObject> RowsOf(string table)
        {
            TypeOf(table);
            if (!data.ContainsKey(table)) data[table] = new Dictionary<string, JObject>();
            return data[table];
        }

        private Type TypeOf(string table)
        {
            if (Closed) throw new ObjectDisposedException("AutoBox", "the database is closed");
            Type type;
            if (!config.Types.TryGetValue(table, out type)) throw new ArgumentException("no table " + table);
            return type;
        }

        /// <summary>
        /// 主键值按字段类型转换后写成 JSON；单个 object[] 参数视为主键本身
        /// </summary>
        private string KeyOf(string table, object[] key)
        {
            if (key.Length == 1 && key[0] is object[]) key = (object[])key[0];
            Type type = TypeOf(table);
            string[] names = config.Keys[table];
            if (key.Length != names.Length) throw new ArgumentException("table " + table + " has " + names.Length + " key field(s)");
            return Key(key.Select((v, i) => As(v, FieldOf(type, names[i]).PropertyType)));
        }

        private static string Key(IEnumerable<object> values)
        {
            return JsonConvert.SerializeObject(values.ToArray());
        }

        private static System.Reflection.PropertyInfo FieldOf(Type type, string field)
        {
            var p = type.GetProperty(field);
            if (p == null) throw new ArgumentException(type.Name + " has no field " + field);
            return p;
        }

        private static object Value(JObject row, Type type, string field)
        {
            JToken t = row[field];
            return t == null || t.Type == JTokenType.Null ? null : t.ToObject(FieldOf(type, field).PropertyType);
        }

        private static object As(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}

namespace iBoxDB.DBDebug
{
    public static class DDebug
    {
        /// <summary>
        /// 删除这些编号的数据库文件
        /// </summary>
        public static void DeleteDBFiles(params long[] addrs)
        {
            foreach (long address in addrs)
            {
                string file = iBoxDB.LocalServer.DB.FileOf(address);
                if (File.Exists(file)) File.Delete(file);
            }
        }
    }
}
