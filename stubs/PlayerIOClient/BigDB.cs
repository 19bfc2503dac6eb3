// Stand-in for PlayerIO's client SDK (PlayerIOClient): BigDB, in-memory tables kept by the in-process Server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PlayerIOClient
{
    public class BigDB
    {
        public void Load(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
        {
            successCallback?.Invoke(Server.Table(table).FirstOrDefault(o => o.Key == key));
        }

        public void LoadKeys(string table, string[] keys, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
        {
            successCallback?.Invoke(keys.Select(k => Server.Table(table).FirstOrDefault(o => o.Key == k)).ToArray());
        }

        // The table's objects in the order they were put, up to the limit.
        public void LoadRange(string table, string index, object[] indexPath, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // Index, index path, start and stop are ignored here; PlayerIO's LoadRange uses them
            // to pick objects by that index and order them.
            successCallback?.Invoke(Server.Table(table).Take(limit).ToArray());
        }
    }

    public class DatabaseObject
    {
        public readonly string Key;
        readonly Dictionary<string, object> fields;

        public DatabaseObject(string key, Dictionary<string, object> fields)
        {
            Key = key;
            this.fields = fields;
        }

        public string GetString(string propertyExpression, string defaultValue = null)
        {
            object v;
            return fields.TryGetValue(propertyExpression, out v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public int GetInt(string propertyExpression, int defaultValue = 0)
        {
            object v;
            return fields.TryGetValue(propertyExpression, out v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public long GetLong(string propertyExpression, long defaultValue = 0)
        {
            object v;
            return fields.TryGetValue(propertyExpression, out v) ? Convert.ToInt64(v, CultureInfo.InvariantCulture) : defaultValue;
        }
    }
}
