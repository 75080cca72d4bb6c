// The start of the game: does Unity's part for the scripts in src/ on the engine stand-in. It builds
// each scene in code (Scenes.cs, ScenesGame.cs: the objects, tags, names, prefabs and field values
// that a scene file would hold), seeds the backend with other players (players.tsv), runs the frame
// loop and turns typed commands into touches, keys, button clicks and contacts. `show` prints the
// screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GameMain;
using NCMB;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public partial class Host
    {
        static readonly Vector3 Centre = new Vector3(640, 360, 0);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        TextWriter output = TextWriter.Null;

        public const string Commands =
            "frames N | seconds S | tap | swipe up|down | key K | click NAME | push | release | " +
            "type NAME text... | slider NAME value | contact A B [stay] | trigger A B [stay] | drag NAME dx | " +
            "offline | online | show | quit   (NAME: an object's name, else its tag; NAME#2: the second such)";

        /// <summary>A fresh launch: empty engine, saved data and backend; other players seeded; the splash.</summary>
        public void Start(TextWriter output, int seed = 1)
        {
            this.output = output ?? TextWriter.Null;
            Engine.Reset();
            UnityEngine.Random.InitState(seed); // a fixed roll sequence, so a piped run plays the same each time
            PlayerPrefs.DeleteAll();
            ResetStatics();
            NCMBBackend.Clear();
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "players.tsv")))
            {
                var f = line.Split('\t');
                if (f.Length < 3) continue;
                new NCMBObject("RankingClass")
                {
                    ["UserName"] = f[0], ["HightScore"] = int.Parse(f[1], Inv), ["Coment"] = f[2]
                }.Save();
            }
            SceneManager.Register("Scenes/Splash", Splash);
            SceneManager.Register("Scenes/Title", Title);
            SceneManager.Register("Scenes/Menu", Menu);
            SceneManager.Register("Scenes/GameMain", Game);
            SceneManager.Register("Scenes/Ranking", Ranking);
            SceneManager.LoadScene("Scenes/Splash");
        }

        // Static state of the scripts starts as at an app launch (a process may start the host twice).
        static void ResetStatics()
        {
            global::Title._errorFlg = false;
            No1PlayerView.score = 0; No1PlayerView.no1Name = null; No1PlayerView.comment = null;
            Shop._bulletItemList.Clear(); Shop._BulletItem.Clear();
            AdManager._onMoveFlg = false;
            AudioManager.m_BgmVol = 0.5f; AudioManager.m_seVol = 0.5f;
            Enemy_Ctl.MovFlg = false;
            GameManager.GameOver = false; GameManager.isStop = false; GameManager.Score = 0;
            GameManager.modeReq = GameManager.MODE.Non;
            UserDatas.UserData.Lucky = 0; UserDatas.UserData.LuckyLevel = 0;
        }

        /// <summary>Runs one command line; returns (and writes) what it says, "" for none.</summary>
        public string Run(string line)
        {
            string msg = Execute(line.Trim());
            if (msg.Length > 0) output.WriteLine(msg);
            return msg;
        }

        string Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return "";
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => i < w.Length ? w[i] : "";
            float Num(int i) => float.TryParse(Arg(i), NumberStyles.Float, Inv, out var v) ? v : float.NaN;
            switch (w[0])
            {
                case "frames":
                case "seconds":
                {
                    float n = Num(1);
                    if (float.IsNaN(n) || n < 0) return "usage: " + w[0] + " N";
                    Frames(w[0] == "frames" ? (int)n : Mathf.RoundToInt(n * 60f));
                    return "";
                }
                case "tap":
                    Input.SimulateMouseDown(Centre); Engine.Step();
                    Input.SimulateMouseUp(Centre); Engine.Step();
                    return "";
                case "swipe":
                {
                    if (Arg(1) != "up" && Arg(1) != "down") return "usage: swipe up|down";
                    var end = Centre + new Vector3(0, Arg(1) == "up" ? 200 : -200, 0);
                    Input.SimulateMouseDown(Centre); Engine.Step();
                    Input.SimulateMouseUp(end); Engine.Step();
                    return "";
                }
                case "key":
                    if (Arg(1) == "") return "usage: key K";
                    Input.SimulateKeyDown(Arg(1)); Engine.Step();
                    return "";
                case "click":
                {
                    var b = Find<Button>(Arg(1));
                    if (b == null) return "no active button " + Arg(1);
                    if (!b.interactable) return Arg(1) + " is not interactable";
                    b.onClick.Invoke();
                    return "";
                }
                case "push":
                case "release":
                {
                    var p = Find<Player_Ctl>(null);
                    if (p == null) return "no player";
                    if (w[0] == "push") p.OnPushShot(); else p.PushUp();
                    return "";
                }
                case "type":
                {
                    var f = Find<InputField>(Arg(1));
                    if (f == null) return "no active input field " + Arg(1);
                    int at = line.IndexOf(Arg(1), line.IndexOf(' ')) + Arg(1).Length;
                    f.text = at < line.Length ? line.Substring(at + 1) : "";
                    return "";
                }
                case "slider":
                {
                    var s = Find<Slider>(Arg(1));
                    if (s == null) return "no active slider " + Arg(1);
                    if (float.IsNaN(Num(2))) return "usage: slider NAME value";
                    s.value = Num(2);
                    return "";
                }
                case "contact":
                case "trigger":
                {
                    var a = Find<Transform>(Arg(1), true);
                    var b = Find<Transform>(Arg(2), true);
                    if (a == null || b == null) return "no active object " + (a == null ? Arg(1) : Arg(2));
                    Physics.ReportContact(a.gameObject, b.gameObject, w[0] == "trigger", Arg(3) == "stay");
                    return "";
                }
                case "drag":
                {
                    var s = Find<ScrollRect>(Arg(1));
                    if (s == null) return "no active scroll view " + Arg(1);
                    if (float.IsNaN(Num(2))) return "usage: drag NAME dx";
                    var e = new PointerEventData(EventSystem.current) { delta = new Vector2(Num(2), 0) };
                    s.OnBeginDrag(e); s.OnDrag(e); s.OnEndDrag(e);
                    return "";
                }
                case "offline": NCMBBackend.Reachable = false; return "";
                case "online": NCMBBackend.Reachable = true; return "";
                case "show": return Show();
                case "help": return Commands;
                default: return "unknown command: " + w[0] + "  (" + Commands + ")";
            }
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
        }

        /// <summary>The first (or, for NAME#k, the k-th) active object named NAME that has a T, or when
        /// none is named so, that is tagged NAME; any active T for a null name. touchable: skip objects
        /// whose collider is disabled (they can touch nothing).</summary>
        static T Find<T>(string name, bool touchable = false) where T : Component
        {
            int k = 1, hash = name == null ? -1 : name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n)) { k = n; name = name.Substring(0, hash); }
            var found = Engine.Objects.Where(go => go.activeInHierarchy && go.GetComponent<T>() != null
                                                   && (!touchable || go.GetComponent<Collider>() == null || go.GetComponent<Collider>().enabled)).ToList();
            var named = name == null ? found : found.Where(go => go.name == name).ToList();
            if (named.Count == 0) named = found.Where(go => go.tag == name).ToList();
            return k >= 1 && k <= named.Count ? named[k - 1].GetComponent<T>() : null;
        }

        /// <summary>The screen as text: scene, texts, buttons, sound, and the world's objects.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            var live = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
            sb.Append("scene ").Append(SceneManager.GetActiveScene().name)
              .Append("  time ").Append(F(Time.time)).Append("  timeScale ").Append(F(Time.timeScale));
            var stage = live.FirstOrDefault(o => o.GetComponent<Stage>() != null);
            var gm = live.Select(o => o.GetComponent<GameManager>()).FirstOrDefault(g => g != null);
            if (gm != null) sb.Append("  mode ").Append(gm.mode);
            if (stage != null)
                sb.Append("  stage offset ").Append(V(stage.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex")));
            sb.AppendLine();

            sb.AppendLine("texts:");
            foreach (var o in live)
            {
                var t = o.GetComponent<Text>();
                var m = o.GetComponent<TextMesh>();
                var f = o.GetComponent<InputField>();
                var s = o.GetComponent<Slider>();
                if (t != null) sb.Append("  ").Append(o.name).Append(": ").Append(Flat(t.text)).AppendLine(Tint(t.color));
                if (m != null) sb.Append("  ").Append(o.transform.parent != null ? o.transform.parent.name + "/" : "").Append(o.name).Append(": ").AppendLine(Flat(m.text));
                if (f != null) sb.Append("  ").Append(o.name).Append(" [").Append(f.text).AppendLine("]");
                if (s != null) sb.Append("  ").Append(o.name).Append(" = ").AppendLine(F(s.value));
            }
            sb.Append("buttons:");
            foreach (var o in live)
            {
                var b = o.GetComponent<Button>();
                if (b != null) sb.Append(' ').Append(o.name).Append(b.interactable ? "" : "(off)");
            }
            sb.AppendLine();
            sb.Append("panels:");
            foreach (var o in live.Where(IsUi))
            {
                if (o.GetComponent<Text>() != null || o.GetComponent<Button>() != null || o.GetComponent<InputField>() != null
                    || o.GetComponent<Slider>() != null || o.name == "Canvas" || (o.transform.parent != null && o.transform.parent.GetComponent<Button>() != null)) continue;
                var img = o.GetComponent<Image>();
                sb.Append(' ').Append(o.name);
                if (img != null && img.sprite != null) sb.Append('=').Append(img.sprite.name);
                var scroll = o.GetComponent<ScrollRect>();
                if (scroll != null) sb.Append("(content x ").Append(F(scroll.content.anchoredPosition.x)).Append(')');
            }
            sb.AppendLine();

            var am = live.Select(o => o.GetComponent<AudioManager>()).FirstOrDefault(a => a != null);
            var bgm = am == null ? null : Get<AudioSource>(am, "bgmSource");
            sb.Append("bgm: ");
            if (bgm == null || bgm.clip == null || !bgm.isPlaying) sb.Append("none");
            else sb.Append(bgm.clip.name).Append(" volume ").Append(F(bgm.volume)).Append(bgm.loop ? " looping" : " once");
            var se = am == null ? null : Get<AudioSource>(am, "seSource");
            if (se != null) sb.Append("   se volume ").Append(F(se.volume));
            sb.Append("   sounds: ").AppendLine(string.Join(", ", AudioSource.Played));
            AudioSource.Played.Clear();

            sb.AppendLine("objects:");
            foreach (var o in live.Where(o => !IsUi(o)))
            {
                bool listed = o.tag != "Untagged" || o.GetComponent<Collider>() != null || o.GetComponent<Rigidbody>() != null
                              || o.GetComponent<Renderer>() != null || o.GetComponent<Animator>() != null;
                if (!listed || (o.GetComponent<TextMesh>() != null && o.transform.parent != null)) continue;
                int depth = 0;
                for (var p = o.transform.parent; p != null; p = p.parent) depth++;
                sb.Append(' ', 2 + 2 * depth).Append(o.name);
                if (o.tag != "Untagged") sb.Append(" [").Append(o.tag).Append(']');
                sb.Append(' ').Append(V(o.transform.position));
                var r = o.transform.eulerAngles;
                if (r != Vector3.zero) sb.Append(" rot ").Append(V(r));
                var col = o.GetComponent<Collider>();
                if (col != null && !col.enabled) sb.Append(" collider off");
                var box = o.GetComponent<BoxCollider>();
                if (box != null && o.CompareTag("Player")) sb.Append(" box centre ").Append(V(box.center)).Append(" size ").Append(V(box.size));
                var skin = o.GetComponent<SkinnedMeshRenderer>();
                if (skin != null && skin.sharedMesh != null) sb.Append(" mesh ").Append(skin.sharedMesh.name);
                sb.AppendLine();
            }
            return sb.ToString().TrimEnd();
        }

        static bool IsUi(GameObject o)
        {
            for (var t = o.transform; t != null; t = t.parent)
                if (t.name == "Canvas") return true;
            return false;
        }

        static string Tint(Color c) =>
            c == Color.red ? " (red)" : c == Color.green ? " (green)" : c == Color.blue ? " (blue)" : "";

        static string F(float f) => f.ToString("0.###", Inv);
        static string V(Vector2 v) => "(" + F(v.x) + ", " + F(v.y) + ")";
        static string V(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
        static string Flat(string s) => (s ?? "").Replace("\n", "\\n");

        static T Get<T>(object target, string field) => (T)FieldOf(target, field).GetValue(target);
    }

    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            host.Start(Console.Out);
            bool echo = Console.IsInputRedirected;
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line);
                host.Run(line);
            }
            if (Engine.QuitRequested) Console.WriteLine("(the game quit)");
        }
    }
}
