// Stand-in for the NCMB mobile backend SDK: an object of a class (a record) of the in-memory backend
// (see NCMBBackend).
using System.Collections.Generic;

namespace NCMB
{
    public class NCMBObject
    {
        internal readonly string ClassName;
        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        public NCMBObject(string className)
        {
            ClassName = className;
        }

        /// <summary>Null until the object is first saved.</summary>
        public string ObjectId { get; internal set; }

        /// <summary>A key never set reads as null.</summary>
        public object this[string key]
        {
            get
            {
                object value;
                return Fields.TryGetValue(key, out value) ? value : null;
            }
            set { Fields[key] = value; }
        }

        /// <summary>Saves on a later frame, then calls back (with an NCMBException when unreachable).</summary>
        public void SaveAsync(NCMBCallback callback)
        {
            NCMBBackend.Reply(() =>
            {
                NCMBBackend.Store(this);
                if (callback != null) callback(null);
            }, e => { if (callback != null) callback(e); });
        }

        /// <summary>Saves at once; throws an NCMBException when the backend is unreachable.</summary>
        public void Save()
        {
            if (!NCMBBackend.Reachable) throw NCMBBackend.Unreachable();
            NCMBBackend.Store(this);
        }
    }
}
