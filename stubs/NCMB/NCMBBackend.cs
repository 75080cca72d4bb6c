// Stand-in for the NCMB mobile backend service: a small in-memory backend for NCMBObject and
// NCMBQuery. Records live for the life of the process; replies come on a later frame of the engine's
// loop through a helper MonoBehaviour kept across scene loads. The host switches it with Reachable
// and empties it with Clear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NCMB
{
    public static class NCMBBackend
    {
        // class name -> records in save order; each record holds its fields and "objectId".
        private static readonly Dictionary<string, List<Dictionary<string, object>>> classes =
            new Dictionary<string, List<Dictionary<string, object>>>();
        private static System.Random ids = new System.Random(1);

        /// <summary>False: every async call replies with an NCMBException and Save() throws it.</summary>
        public static bool Reachable { get; set; } = true;

        /// <summary>Drops every record and pending reply, and makes the backend reachable again.</summary>
        public static void Clear()
        {
            classes.Clear();
            ids = new System.Random(1);
            Reachable = true;
            NCMBReplies.DropAll();
        }

        internal static NCMBException Unreachable()
        {
            return new NCMBException("Unable to reach the backend");
        }

        // The reachability is decided at the call; the work and the callback run on a later frame.
        internal static void Reply(Action work, Action<NCMBException> fail)
        {
            if (Reachable) NCMBReplies.Queue(work);
            else
            {
                NCMBException e = Unreachable();
                NCMBReplies.Queue(() => fail(e));
            }
        }

        internal static List<Dictionary<string, object>> Records(string className)
        {
            List<Dictionary<string, object>> records;
            if (!classes.TryGetValue(className, out records))
            {
                records = new List<Dictionary<string, object>>();
                classes[className] = records;
            }
            return records;
        }

        // Writes the object's fields to its record, making the record (and the id) when new.
        internal static void Store(NCMBObject obj)
        {
            List<Dictionary<string, object>> records = Records(obj.ClassName);
            var record = new Dictionary<string, object>(obj.Fields);
            if (obj.ObjectId == null) obj.ObjectId = NewId();
            record["objectId"] = obj.ObjectId;
            int at = records.FindIndex(r => (string)r["objectId"] == obj.ObjectId);
            if (at >= 0) records[at] = record;
            else records.Add(record);
        }

        internal static NCMBObject Load(string className, Dictionary<string, object> record)
        {
            var obj = new NCMBObject(className);
            foreach (var field in record)
            {
                if (field.Key == "objectId") obj.ObjectId = (string)field.Value;
                else obj.Fields[field.Key] = field.Value;
            }
            return obj;
        }

        // Numbers compare as numbers, anything else as text; null comes before every value.
        internal static int Compare(object a, object b)
        {
            if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            return string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b));
        }

        private static bool IsNumber(object o)
        {
            return o is int || o is long || o is float || o is double || o is decimal || o is short || o is byte;
        }

        private static string NewId()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            string id;
            do
            {
                id = new string(Enumerable.Range(0, 16).Select(_ => chars[ids.Next(chars.Length)]).ToArray());
            } while (classes.Values.Any(list => list.Any(r => (string)r["objectId"] == id)));
            return id;
        }
    }

    // Runs the backend's replies on the frame loop, each in a frame after the one it was asked in.
    internal sealed class NCMBReplies : MonoBehaviour
    {
        private static NCMBReplies instance;

        private readonly List<(int frame, Action reply)> pending = new List<(int, Action)>();

        public static void Queue(Action reply)
        {
            if (instance == null)
            {
                var go = new GameObject("NCMB Replies");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<NCMBReplies>();
            }
            instance.pending.Add((Time.frameCount, reply));
        }

        public static void DropAll()
        {
            if (instance != null) instance.pending.Clear();
        }

        private void Update()
        {
            int frame = Time.frameCount;
            var due = pending.FindAll(p => p.frame < frame);
            pending.RemoveAll(p => p.frame < frame);
            foreach (var p in due)
            {
                try
                {
                    p.reply();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
