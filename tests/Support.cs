using System.IO;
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
            Host.Start(TextWriter.Null);
            Random.InitState(seed);
            if (name != null) PlayerPrefs.SetString("UserName", name);
            if (scene != null) SceneManager.LoadScene(scene);
        }

        public Play Do(params string[] lines)
        {
            foreach (var line in lines) Host.Run(line);
            return this;
        }

        public string Show() => Host.Show();

        public static GameObject Obj(string name) => Engine.Find(name);

        public static T Get<T>(string name) where T : Component => Engine.Find(name).GetComponent<T>();

        public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

        public static object Field(object target, string field) =>
            target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(target);
    }
}
