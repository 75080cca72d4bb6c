// Stand-in for the NCMB mobile backend SDK: a query on one class of the in-memory backend
// (see NCMBBackend).
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
    public class NCMBQuery<T> where T : NCMBObject
    {
        private readonly string className;
        private readonly List<Func<Dictionary<string, object>, bool>> conditions = new List<Func<Dictionary<string, object>, bool>>();
        private string orderKey;

        public NCMBQuery(string className)
        {
            this.className = className;
        }

        /// <summary>Most objects that FindAsync returns (100 unless set).</summary>
        public int Limit { get; set; } = 100;

        public void WhereEqualTo(string key, object value)
        {
            conditions.Add(r => NCMBBackend.Compare(Get(r, key), value) == 0);
        }

        public void WhereNotEqualTo(string key, object value)
        {
            conditions.Add(r => NCMBBackend.Compare(Get(r, key), value) != 0);
        }

        public void WhereGreaterThan(string key, object value)
        {
            conditions.Add(r => Get(r, key) != null && NCMBBackend.Compare(Get(r, key), value) > 0);
        }

        public void OrderByDescending(string key)
        {
            orderKey = key;
        }

        /// <summary>Replies on a later frame with copies of the matching records.</summary>
        public void FindAsync(NCMBQueryCallback<T> callback)
        {
            NCMBBackend.Reply(() =>
            {
                var found = Matches().Take(Limit).Select(r => (T)NCMBBackend.Load(className, r)).ToList();
                callback(found, null);
            }, e => callback(null, e));
        }

        /// <summary>Replies on a later frame with how many records match (Limit aside).</summary>
        public void CountAsync(NCMBCountCallback callback)
        {
            NCMBBackend.Reply(() => callback(Matches().Count(), null), e => callback(0, e));
        }

        private IEnumerable<Dictionary<string, object>> Matches()
        {
            var records = NCMBBackend.Records(className).Where(r => conditions.All(c => c(r)));
            if (orderKey != null)
                records = records.OrderByDescending(r => Get(r, orderKey), Comparer<object>.Create(NCMBBackend.Compare));
            return records;
        }

        private static object Get(Dictionary<string, object> record, string key)
        {
            object value;
            return record.TryGetValue(key, out value) ? value : null;
        }
    }
}
