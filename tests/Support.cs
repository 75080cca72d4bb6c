using System.Collections.Generic;
using System.IO;
using System.Linq;
using NCMB;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One fresh run of the host: the engine, PlayerPrefs and the backend start empty, as on a new
    /// phone, and the splash is loaded. Commands go in as the host reads them.
    /// </summary>
    public sealed class Play
    {
        public readonly Host.Host Host = new Host.Host();

        public Play(string scene = null, string name = null, int seed = 1)
        {
            Host.Start(TextWriter.Null, seed);
            if (name != null) PlayerPrefs.SetString("UserName", name);
            if (scene != null) SceneManager.LoadScene(scene);
        }

        public Play Do(params string[] lines)
        {
            foreach (var line in lines) Host.Run(line);
            return this;
        }

        public string Show() => Host.Show();

        public static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>The backend's RankingClass records, as a query finds them a frame later.</summary>
        public static List<NCMBObject> Records()
        {
            List<NCMBObject> found = null;
            new NCMBQuery<NCMBObject>("RankingClass").FindAsync((list, e) => found = list);
            while (found == null) Engine.Step();
            return found;
        }

        /// <summary>A player already registered on the backend and saved on this phone.</summary>
        public static NCMBObject Register(string name, int score = 0, string comment = "I am Zombi")
        {
            var me = new NCMBObject("RankingClass") { ["UserName"] = name, ["HightScore"] = score, ["Coment"] = comment };
            me.Save();
            PlayerPrefs.SetString("UserName", name);
            PlayerPrefs.SetString("UserId", me.ObjectId);
            PlayerPrefs.SetInt("HightScore", score);
            return me;
        }

        public static GameObject Obj(string name) => Engine.Find(name);

        public static T Get<T>(string name) where T : Component => Engine.Find(name).GetComponent<T>();

        /// <summary>The k-th (from 1) active object named name, in creation order.</summary>
        public static T Nth<T>(string name, int k) where T : Component =>
            Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).ElementAt(k - 1).GetComponent<T>();

        public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

        public static object Field(object target, string field) =>
            target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(target);
    }
}
