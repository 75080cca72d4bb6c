/*
 * Moves sets up runs and performs the steps the tests repeat; GameTests drives J13 to J24 through
 * Play.Do, whose string commands step frames or seconds, click buttons, press, swipe, type keys
 * and report contacts or triggers between objects. Objects are found by component in
 * Engine.Objects; one with a disabled collider counts as gone, so a dying enemy leaves the lists
 * before it is destroyed. The host names an object as NAME#k, k counting from 1 among the active
 * touchable objects with that name in Engine.Objects order, so the second such Zombie is Zombie#2.
 * The timings assume 60 frames a second.
 */
using System.Collections.Generic;
using System.Linq;
using GameMain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Moves;
using static Tests.Play;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    /// <summary>Moves the game tests share.</summary>
    static class Moves
    {
        /// <summary>
        /// The names that enemies and the boss are expected to take from other players; J14 and J20
        /// check names against this list.
        /// </summary>
        public static readonly string[] Others = "Sakura Kenji Momo Taro Luna Rex Guest".Split(' ');

        /// <summary>GameMain for the registered player Neo, past its first frames.</summary>
        public static Play Game(int seed = 1, int score = 0, int dogTags = 0, float lucky = 0)
        {
            // The seed goes to Play; Neo is registered with this high score and word, and the
            // stored tag count and Lucky chance are set before the scene loads.
            var p = new Play(seed: seed);
            Register("Neo", score, "my word");
            PlayerPrefs.SetInt("DogTag", dogTags);
            PlayerPrefs.SetFloat("Lucky", lucky);
            SceneManager.LoadScene("Scenes/GameMain");
            // Three frames take GameMain from Non through Start into Normal, as J13 traces, and
            // Quiet drops the sounds of that start.
            return Quiet(p.Do("frames 3"));
        }

        /// <summary>GameMain from the Menu with these shop bundles (1-3 machine gun, 4-6 shotgun).</summary>
        public static Play GameWith(params int[] bundles)
        {
            var p = new Play();
            Register("Neo");
            // A stock of 1000 tags before the shop; each OnUse#n click takes bundle n, and bundles
            // 1 and 4 show as 30 machine-gun rounds and 10 shotgun shells in J17.
            PlayerPrefs.SetInt("DogTag", 1000);
            PlayerPrefs.SetFloat("Lucky", 0);
            SceneManager.LoadScene("Scenes/Menu");
            p.Do("frames 1", "click ShopPopUp", "frames 1");
            foreach (var b in bundles) p.Do("click OnUse#" + b);
            return Quiet(p.Do("click StartGame", "seconds 2.1", "frames 3"));
        }

        /// <summary>
        /// Empties AudioSource.Played so sound checks see only what follows setup.
        /// </summary>
        static Play Quiet(Play p) { AudioSource.Played.Clear(); return p; }

        /// <summary>Active objects with a T and no disabled collider.</summary>
        public static List<GameObject> Live<T>() where T : Component =>
            Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<T>() != null && Touchable(o)).ToList();

        /// <summary>
        /// An object without a Collider counts as touchable; one with a Collider only while it is
        /// enabled.
        /// </summary>
        static bool Touchable(GameObject o) => o.GetComponent<Collider>() == null || o.GetComponent<Collider>().enabled;

        /// <summary>The host's name for go: NAME#k among the touchable objects so named.</summary>
        public static string Ref(GameObject go) =>
            go.name + "#" + (Engine.Objects.Where(o => o.activeInHierarchy && o.name == go.name && Touchable(o)).ToList().IndexOf(go) + 1);

        /// <summary>
        /// Checks up to seconds × 60 + 1 times, the default 10 s giving 601 checks, and returns the
        /// first match in Engine.Objects order; a timeout throws a test failure.
        /// </summary>
        public static GameObject WaitFor<T>(Play p, float seconds = 10) where T : Component
        {
            // The frame step sits in the increment, so it runs only after a failed check and a
            // match already present costs no frame.
            for (int i = 0; i <= seconds * 60; i++, p.Do("frames 1"))
                if (Live<T>().Count > 0) return Live<T>()[0];
            throw new Xunit.Sdk.XunitException("no " + typeof(T).Name + " within " + seconds + " s");
        }

        /// <summary>A pistol shot hitting target; one that flies on (through a boss) ends at the DelBullet wall.</summary>
        public static void Shoot(Play p, GameObject target)
        {
            // Push, release and one frame plus the twelve below make 13 frames, the pistol's pause
            // seen in J17, so back-to-back Shoot calls each fire.
            p.Do("push", "release", "frames 1");
            // The newest live bullet is taken to be the shot just fired.
            var bullet = Live<Bullte>().Last();
            p.Do("contact " + Ref(bullet) + " " + Ref(target), "frames 12");
            // A destroyed bullet compares equal to null, so only a bullet still flying, as after
            // passing a boss, is sent to DelBullet.
            if (bullet != null && Touchable(bullet)) p.Do("contact " + Ref(bullet) + " DelBullet");
        }

        public static void KillWalker(Play p)
        {
            // Three pistol hits kill a walker (J18); the walker is removed and scored within the
            // next second, hence 1.1 s.
            var w = WaitFor<Enemy_Ctl>(p);
            for (int i = 0; i < 3; i++) Shoot(p, w);
            p.Do("seconds 1.1");
        }

        /// <summary>Every walker and crow leaves (OnEnemyDel); none is left to reset the time scale.</summary>
        public static void Clear(Play p)
        {
            // ToList takes a snapshot first, since each OnEnemyDel removes an object from what
            // Live reports.
            foreach (var e in Live<Enemy_Ctl>().Concat(Live<CrowEnemy>()).ToList()) p.Do("trigger " + Ref(e) + " OnEnemyDel");
            p.Do("frames 1");
        }

        /// <summary>Three kills, the first boss shot down; returns as it dies (Level 2 2.7 s later).</summary>
        public static void BeatBoss(Play p)
        {
            for (int i = 0; i < 3; i++) KillWalker(p);
            Clear(p);
            var boss = WaitFor<BossCtr>(p, 5.5f);
            // Thirty hits match the first boss's 30 HP, so the last Shoot kills it.
            for (int i = 0; i < 30; i++) Shoot(p, boss);
        }

        /// <summary>
        /// Reads the first GameManager in Engine.Objects; First throws if there is none.
        /// </summary>
        public static string Mode => Engine.Objects.Select(o => o.GetComponent<GameManager>()).First(g => g != null).mode.ToString();
        public static string Sprite(string name) => Get<Image>(name).sprite.name;
        public static bool Logged(string line) => UnityEngine.Debug.Logged.Contains(line);
        /// <summary>
        /// The machine-gun and shotgun count texts, e.g. (" x 30", " x 10") after bundles 1 and 4.
        /// </summary>
        public static (string, string) Counts => (Text("MushinGunText"), Text("ShotGunText"));
    }

    /// <summary>J13 to J24: the game, the result, ads and sound, played through the host's GameMain scene.</summary>
    public class GameTests
    {
        [Fact]
        public void J13_StartFadesShowsTheHudLoopsTheMusicAndGoesNonStartNormal()
        {
            var p = new Play();
            Register("Neo", 700);
            SceneManager.LoadScene("Scenes/GameMain");
            // After one frame the mode is Non, the HUD shows the registered 700, and the music
            // loops at 0.5; the next frames bring Start with the fade already below full alpha,
            // then Normal, then the Floor1F text.
            p.Do("frames 1");
            Assert.Equal(("Non", "HightScore : 700", "Score : 0", "Boss_1"), (Mode, Text("HightScore"), Text("Score"), Text("BossLevel")));
            Assert.Contains("bgm: DaedMallGame03 volume 0.5 looping", p.Show());
            p.Do("frames 1");
            Assert.Equal("Start", Mode);
            Assert.True(Get<Image>("Fade").color.a < 1f);
            p.Do("frames 1");
            Assert.Equal("Normal", Mode);
            p.Do("frames 1");
            Assert.Equal("Floor1F", Text("Floor"));
        }

        [Fact]
        public void J14_EnemiesComeEveryRespawnTimeAtTheirPointsNamedAfterOtherPlayers()
        {
            var p = Game();
            var seen = new HashSet<GameObject>();
            var times = new List<float>();
            // Watches 12 seconds; seen.Add as a filter passes each enemy only on its first frame,
            // so times holds one entry per arrival.
            for (int i = 0; i < 12 * 60; i++, p.Do("frames 1"))
                foreach (var e in Live<Enemy_Ctl>().Concat(Live<CrowEnemy>()).Where(seen.Add))
                {
                    times.Add(Time.time);
                    var at = e.transform.position;   // after one step of 0.1 (walker) or 0.5 (crow)
                    if (e.GetComponent<CrowEnemy>() != null) Assert.Equal(new Vector3(15.5f, -1.05f, 1), at);
                    else if (at.y == -5) Assert.Equal(new Vector3(35.9f, -5, 1), at);   // a bat
                    else Assert.True(at.y == -7.2f && at.x > 0.8f && at.x < 15f, "walker at " + at);   // drifting round x 8
                    // Walkers must carry a name from Others and show it on their NameText; crows
                    // are not checked.
                    if (e.GetComponent<Enemy_Ctl>() != null)
                        Assert.Equal((true, e.name), (Others.Contains(e.name), e.GetComponent<Enemy_Ctl>().NameText.text));
                }
            // At least five arrivals, the first after 1.5 s and consecutive ones at least 1.49 s
            // apart, allowing for float drift.
            Assert.True(times.Count >= 5 && times[0] > 1.5f);
            Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 1.49f, "gap " + gap));
        }

        [Fact]
        public void J15_FloorPiecesEvery8sScrollFasterWhileSlidingAndSpawnInTheirZone_TheStageScrollsTillDeath()
        {
            var p = Game();
            var stage = Get<Renderer>("Stage").sharedMaterial;
            float Offset() => stage.GetTextureOffset("_MainTex").x;
            // The offset is time × -0.1 wrapped into [0, 1); at time 12, -1.2 wraps to 0.8.
            Assert.Equal(Mathf.Repeat(Time.time * -0.1f, 1), Offset(), 4);
            p.Do("seconds 7.9");
            // No piece before 7.9 s, then one within 0.2 s more, at x 40.
            Assert.Empty(Live<MallObje>());
            var piece = WaitFor<MallObje>(p, 0.2f);
            Assert.Equal(new Vector3(40, -8, 0), piece.transform.position);
            p.Do(piece.name == "Floor1(Clone)" ? "seconds 9.9" : "seconds 7.9");   // 10 s after type 1, else 8
            // Just before the next interval ends the first piece is still alone; 0.2 s later a
            // second has come.
            Assert.Single(Live<MallObje>());
            p.Do("seconds 0.2");
            Assert.Equal(2, Live<MallObje>().Count);

            float x = piece.transform.position.x;
            p.Do("frames 30");   // 25 physics steps of 0.08
            Assert.Equal(x - 2f, piece.transform.position.x, 1);
            // Key s starts a slide with no timed end (J16), so it lasts through the checks below.
            p.Do("key s");
            x = piece.transform.position.x;
            p.Do("frames 30");   // of 0.28 while sliding, and the stage 5 times faster
            Assert.Equal(x - 7f, piece.transform.position.x, 1);
            // The stage now scrolls at -0.5, five times the -0.1 above.
            Assert.Equal(Mathf.Repeat(Time.time * -0.5f, 1), Offset(), 4);

            // its spawn interval (3 to 8.5 s) is over: inside its zone it spawns a walker
            Assert.DoesNotContain(Engine.Objects, o => o.name == "MallZombie");
            // Two frames let the piece's walker appear; it is named MallZombie, not after a
            // player.
            p.Do("trigger " + Ref(piece) + " OnEnemyStart", "frames 2");
            Assert.Single(Live<Enemy_Ctl>(), o => o.name == "MallZombie");
            p.Do("trigger " + Ref(piece) + " OnEnemyDel", "frames 1");
            // A destroyed object compares equal to null.
            Assert.True(piece == null);

            p.Do("contact Player Wall", "frames 1");
            float stopped = Offset();
            p.Do("frames 30");
            // After the death contact the offset no longer changes.
            Assert.Equal(stopped, Offset());
        }

        [Fact]
        public void J15_DebrisFromLevel2ShakesTheCameraOnHighRollsMovesKnocksWalkersUpAndGoesAtOnEnemyDel()
        {
            var p = Game(seed: 2);   // its first debris rolls high
            BeatBoss(p);
            var gm = Get<GameManager>("GameManager");
            int roll = 0;
            // roll is read before each frame step, so it holds m_rand as it was just before the
            // frame in which the debris appeared.
            for (int i = 0; i < 600 && Live<GarekiMove>().Count == 0; i++, p.Do("frames 1")) roll = (int)Field(gm, "m_rand");
            var debris = Live<GarekiMove>().Single();
            // BeatBoss raised the game to Level 2; the first debris is Gareki1 at height -6.5.
            Assert.Equal((Level.Level_2, "Gareki1(Clone)", -6.5f), (GameManager.levelcount, debris.name, debris.transform.position.y));
            var camera = Obj("Main Camera").transform;
            var heights = new List<float>();
            for (int i = 0; i < 8; i++, p.Do("frames 1")) heights.Add(camera.position.y);
            // The camera leaves y 0 by more than 0.1 within eight frames exactly when roll is
            // above 50, and settles back to 0.
            Assert.Equal(roll > 50, heights.Any(y => Mathf.Abs(y) > 0.1f));
            Assert.Equal(0f, camera.position.y, 3);
            float x = debris.transform.position.x;
            p.Do("frames 30");   // 25 steps of 0.4 at Level 2
            // x - 10 checked to whole units: 25 steps of 0.4.
            Assert.Equal(x - 10f, debris.transform.position.x, 0);

            var walker = WaitFor<Enemy_Ctl>(p);
            p.Do("contact " + Ref(debris) + " " + Ref(walker), "frames 5");
            // Within five frames of the contact the walker is thrown above y 0.
            Assert.True(walker.transform.position.y > 0, "knocked up to " + walker.transform.position);
            p.Do("trigger " + Ref(debris) + " OnEnemyDel", "frames 1");
            Assert.True(debris == null);
        }

        [Fact]
        public void J16_KeyAOrSwipeUpJumps_KeySOrSwipeDownSlides_ASwipeSlideEndsAfterHalfASecond()
        {
            var p = Game().Do("seconds 0.5");
            var player = Obj("Player").transform;
            var box = Get<BoxCollider>("Player");
            p.Do("key a", "frames 5");
            Assert.True(player.position.y > -7f);
            p.Do("seconds 1.5");
            // Key a lifts the player above -7; 1.5 s later it is back down at -7.3.
            Assert.Equal(-7.3f, player.position.y, 2);
            p.Do("swipe up", "frames 5");
            Assert.True(player.position.y > -7f);

            p.Do("seconds 1.5", "swipe down");
            // A swipe slide shrinks the collider from center 0.09, size 0.16 to 0.03 and 0.02.
            Assert.Equal((0.03f, 0.02f), (box.center.y, box.size.y));
            p.Do("seconds 0.5");
            // Half a second later the collider is restored and the player rests at -7.215.
            Assert.Equal((0.09f, 0.16f, -7.215f), (box.center.y, box.size.y, player.position.y));
            p.Do("frames 5", "key s", "seconds 1");
            Assert.Equal(0.02f, box.size.y);   // a key slide has no timed end
        }

        [Fact]
        public void J17_PistolPauses_MachineGunFiresWhileHeld_ShotgunOneShellAPress()
        {
            var p = GameWith(1, 4);
            Assert.Equal((" x 30", " x 10"), Counts);
            p.Do("push", "release", "push", "release");
            // Two quick presses fire once, the second falling in the pistol's pause, and only one
            // Shot sound plays.
            Assert.Single(Live<Bullte>());
            Assert.Equal(new[] { "Shot" }, AudioSource.Played.Where(s => s.StartsWith("Shot")));
            // After 13 frames the pause is over and a press fires again.
            p.Do("frames 13", "push", "release", "frames 1");
            Assert.Equal(2, Live<Bullte>().Count);

            p.Do("frames 13", "click onWeponMasingun", "frames 2", "push", "seconds 0.5", "release", "frames 30");
            // Substring(3) drops the " x " prefix, so " x 24" gives 24.
            int left = int.Parse(Text("MushinGunText").Substring(3));
            Assert.InRange(left, 23, 26);
            // Half a second of holding fires 4 to 7 rounds, and every bullet so far, 2 pistol
            // shots plus 30 - left, is still live 30 frames later.
            Assert.Equal(2 + 30 - left, Live<Bullte>().Count);
            p.Do("push", "release", "push", "seconds 0.5", "release", "frames 30");   // pressed again within the 0.1 s wait
            Assert.InRange(left - int.Parse(Text("MushinGunText").Substring(3)), 4, 7);   // one firing loop, not two

            p.Do("click onWeponShotgun", "frames 2", "push", "frames 30", "release");
            // Holding the shotgun for 30 frames fires one shell; each new press fires one more and
            // lowers the count by one.
            Assert.Equal((1, " x 9"), (Live<ShotGunBullte>().Count, Text("ShotGunText")));
            p.Do("push", "release", "frames 1");
            Assert.Equal((2, " x 8"), (Live<ShotGunBullte>().Count, Text("ShotGunText")));
        }

        [Fact]
        public void J17_APickupAddsRounds_WeaponButtonsSwitchAndEnableEachOther()
        {
            // Lucky 100 makes a kill drop an item box, as J18 also checks.
            var p = Game(lucky: 100);
            Assert.Contains("onWeponPistol(off) onWeponMasingun(off) onWeponShotgun(off)", p.Show());
            KillWalker(p);
            var box = WaitFor<ItemBox>(p, 0.5f);
            bool gun = Obj("MashinGunBox") != null;
            p.Do("trigger Player " + Ref(box), "frames 2");
            Assert.True(box == null);
            // A machine-gun box gives 20 rounds, a shotgun box 5 shells; the other count stays
            // Enpty since nothing was bought.
            Assert.Equal(gun ? (" x 20", "Enpty") : ("Enpty", " x 5"), Counts);

            string pick = gun ? "onWeponMasingun" : "onWeponShotgun", model = gun ? "MashinGunModel" : "ShotGunModel";
            p.Do("click " + pick, "frames 2");
            // Choosing a weapon disables its own button, enables the pistol's and swaps the model
            // and select marker; choosing the pistol reverses that.
            Assert.Equal((true, false), (Get<Button>("onWeponPistol").interactable, Get<Button>(pick).interactable));
            Assert.Equal((true, false, true), (Obj(model) != null, Obj("PistolModel") != null, Obj(gun ? "SelectMashinGun" : "SelectShotGun") != null));
            p.Do("click onWeponPistol", "frames 2");
            Assert.Equal((false, true, true), (Get<Button>("onWeponPistol").interactable, Obj("PistolModel") != null, Obj("SelectPistol") != null));
        }

        [Fact]
        public void J18_AWalkerLosesOneABulletAndAtZeroDropsATagDiesAndScores_ACrowDiesOnOneHit()
        {
            var p = Game(lucky: 100);
            var w = WaitFor<Enemy_Ctl>(p);
            Shoot(p, w);
            Shoot(p, w);
            // After two hits the collider is on and no tag has dropped.
            Assert.Equal((true, 0), (w.GetComponent<Collider>().enabled, Live<DogTagManager>().Count));
            Shoot(p, w);
            // The third hit turns off the collider and drops a tag at once, but the score still
            // reads 0.
            Assert.Equal((false, 1, "Score : 0"), (w.GetComponent<Collider>().enabled, Live<DogTagManager>().Count, Text("Score")));
            p.Do("seconds 1");
            Assert.True(w == null);
            // A second later the walker is gone, the score is 10 and both counters read 1.
            Assert.Equal(("Score : 10", 1, 1), (Text("Score"), GameManager.enemy_kille_count, GameManager.nextBosscountKill));
            Assert.Single(Live<ItemBox>());   // Lucky 100%

            var crow = WaitFor<CrowEnemy>(p);
            Shoot(p, crow);
            Assert.True(crow == null);
            // The crow dies on one hit and adds 50, taking the score from 10 to 60.
            Assert.Equal(("Score : 60", 2), (Text("Score"), GameManager.enemy_kille_count));
        }

        [Fact]
        public void J18_ABlastTakesFive_LookAtLineTurnsAndSpeedsAWalker_LeavingTheAreaScoresNothing()
        {
            var p = GameWith(4);
            var w = WaitFor<Enemy_Ctl>(p);
            p.Do("click onWeponShotgun", "frames 2", "push", "release", "frames 1");
            p.Do("trigger " + Ref(Live<ShotGunBullte>()[0]) + " " + Ref(w), "seconds 1.1");
            // One shotgun shell, reported as a trigger, kills a walker on its own.
            Assert.Equal((true, "Score : 10"), (w == null, Text("Score")));

            w = WaitFor<Enemy_Ctl>(p);
            var from = w.transform.position;
            p.Do("trigger " + Ref(w) + " LookAtLine");
            // A distance near 0 between the unit direction to the player and the walker's forward
            // means it now faces the player.
            Assert.Equal(0f, Vector3.Distance((Obj("Player").transform.position - from).normalized, w.transform.forward), 3);
            p.Do("trigger " + Ref(w) + " LookAtLine stay");
            Assert.Equal(1f, Vector3.Distance(from, w.transform.position), 3);   // move_sp at Level 1
            p.Do("trigger " + Ref(w) + " LookAtLine stay");
            Assert.Equal(1f, Vector3.Distance(from, w.transform.position), 3);   // one speed-up however long it stays

            p.Do("trigger " + Ref(w) + " OnEnemyDel", "frames 1");
            var crow = WaitFor<CrowEnemy>(p);
            p.Do("trigger " + Ref(crow) + " DelArea", "frames 1");
            Assert.True(w == null && crow == null);
            // OnEnemyDel and DelArea remove enemies without scoring: score and kill count still
            // show only the first kill.
            Assert.Equal(("Score : 10", 1), (Text("Score"), GameManager.enemy_kille_count));
        }

        [Fact]
        public void J19_ADroppedTagFallsSpinsSlidesFromTheLineAndTouchingThePlayerAddsTwo()
        {
            var p = Game(dogTags: 10);
            var w = WaitFor<Enemy_Ctl>(p);
            for (int i = 0; i < 3; i++) Shoot(p, w);
            var tag = Live<DogTagManager>().Single().transform;
            var at = tag.position;
            float spin = tag.eulerAngles.y;
            p.Do("frames 6");
            // After six frames the tag has fallen and turned about y.
            Assert.True(tag.position.y < at.y && tag.eulerAngles.y != spin);

            p.Do("trigger " + Ref(tag.gameObject) + " DogTagMoveLine", "frames 1");
            at = tag.position;
            p.Do("frames 30");   // 25 physics steps of 0.3 to the left, its height held
            Assert.Equal(at.x - 7.5f, tag.position.x, 0);
            Assert.Equal(at.y, tag.position.y, 3);

            p.Do("trigger Player " + Ref(tag.gameObject), "frames 1");
            Assert.True(tag == null);
            p.Do("contact Player Wall", "seconds 5.1");
            // The picked-up tag counts 2, and the stored 10 becomes 12 at death.
            Assert.Equal(("GetDogTag : 2", 12), (Text("GetDogTag"), PlayerPrefs.GetInt("DogTag")));
        }

        [Fact]
        public void J20_TheBossComesAfterAnAlertNamedAfterAPlayerAttacksAndDiesInSlowMotionRaisingTheLevel()
        {
            var p = GameWith(4);
            KillWalker(p);
            KillWalker(p);
            Assert.Equal("Normal", Mode);
            KillWalker(p);
            // The third kill switches to Boss, shows BossPanel and stops the music.
            Assert.Equal("Boss", Mode);
            Assert.NotNull(Obj("BossPanel"));
            Assert.Contains("bgm: none", p.Show());
            Clear(p);
            p.Do("seconds 4.4");
            Assert.Empty(Live<BossCtr>());

            // Still no boss 4.4 s after Clear; it appears within one more second.
            var boss = WaitFor<BossCtr>(p, 1);
            var ctr = boss.GetComponent<BossCtr>();
            p.Do("frames 1");
            Assert.Null(Obj("BossPanel"));
            Assert.Equal((true, boss.name, "Boss1"), (Others.Contains(boss.name), ctr.NameText.text, ctr._skinMesh.sharedMesh.name));
            Assert.Contains("bgm: DaedMallGame02", p.Show());
            // The first EnemyBullet carries the boss's name.
            Assert.Equal(boss.name, WaitFor<EnemyBullet>(p, 10).name);   // it attacks

            for (int i = 0; i < 25; i++) Shoot(p, boss);
            Assert.True(boss.GetComponent<Collider>().enabled);
            int tags = Engine.Objects.Count(o => o.GetComponent<DogTagManager>() != null);
            p.Do("click onWeponShotgun", "frames 2", "push", "release", "frames 1");
            p.Do("trigger " + Ref(Live<ShotGunBullte>()[0]) + " " + Ref(boss), "frames 2");
            // 25 pistol hits leave the 30-HP boss alive; one shotgun shell finishes it, turns off
            // its collider and slows time to 0.1.
            Assert.Equal((false, 0.1f), (boss.GetComponent<Collider>().enabled, Time.timeScale));

            p.Do("seconds 2.8");
            Assert.True(boss == null);
            Assert.Equal(tags + 3, Engine.Objects.Count(o => o.GetComponent<DogTagManager>() != null));
            // 1030 is three walkers at 10 plus 1000 for the boss; the boss dropped three tags.
            Assert.Equal(("Score : 1030", 1, "Normal", "Floor2F"), (Text("Score"), GameManager.boss_kille_count, Mode, Text("Floor")));
            Assert.Equal((true, 1f), (Obj("PhaseUp") != null, Time.timeScale));
            p.Do("seconds 1.5");
            // PhaseUp shows with time back at 1, and is gone 1.5 s later.
            Assert.Null(Obj("PhaseUp"));
        }

        [Fact]
        public void J21_StopGamePausesReGameResumesGoMenuLoadsTheMenu()
        {
            var p = Game();
            var w = WaitFor<Enemy_Ctl>(p).transform;
            p.Do("click StopGame", "frames 1");
            Assert.Equal((true, 0f), (Obj("StopPanel") != null, Time.timeScale));
            float t = Time.time, x = w.position.x;
            p.Do("frames 30");
            // While paused, neither the game time nor the walker's x changes over 30 frames.
            Assert.Equal((t, x), (Time.time, w.position.x));

            p.Do("click ReGame", "frames 2");
            Assert.Equal((false, 1f), (Obj("StopPanel") != null, Time.timeScale));
            // After ReGame the walker has moved left again.
            Assert.True(w.position.x < x);

            p.Do("click StopGame", "click GoMenu", "frames 2");
            Assert.Equal(("Scenes/Menu", 1f), (Scene, Time.timeScale));

            // the left game's player and manager went with it: a swipe slides once, a death schedules one result
            p.Do("click StartGame", "seconds 2.1", "frames 3", "seconds 1", "swipe down");
            Assert.Single(AudioSource.Played, "zusa");
            p.Do("contact Player Wall", "seconds 5.1");
            Assert.NotNull(Obj("RetryPopUp"));
            // Nothing in the new run logged a line starting with Exception.
            Assert.DoesNotContain(UnityEngine.Debug.Logged, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void J22_DeathSavesTheRunsTagsAnd5sLaterTheResultShowsThenRetryOrMenu()
        {
            var p = Game(dogTags: 10);
            KillWalker(p);
            p.Do("trigger Player " + Ref(Live<DogTagManager>().Single()), "frames 1");
            p.Do("contact Player " + Ref(WaitFor<Enemy_Ctl>(p)), "frames 4");
            // Contact with a walker kills the player: Down trigger, EndGame mode, and the stored
            // tags rise from 10 to 12 at once.
            Assert.Equal(("Down", "EndGame", 12), (Get<Animator>("Player").LastTrigger, Mode, PlayerPrefs.GetInt("DogTag")));
            Assert.Contains("PlayerDeath", AudioSource.Played);
            Assert.Contains("bgm: none", p.Show());
            p.Do("seconds 4.8");
            Assert.Null(Obj("RetryPopUp"));

            p.Do("seconds 0.3");
            // The result is absent at 4.8 s and shown by 5.1 s, with 10 as a new record.
            Assert.Equal(("10", "10", "NewRecord!!"), (Text("ResultScore"), Text("ResultHightScore"), Text("HightScoreMesse")));
            Assert.Equal(("GetDogTag : 2", "TortalDogTag12"), (Text("GetDogTag"), Text("TortalDogTag")));
            Assert.StartsWith("BG_Enemy", Sprite("ResultBG"));

            p.Do("click onRetry", "frames 2");
            // Retry reloads GameMain with a fresh score and 10 as the high score.
            Assert.Equal(("Scenes/GameMain", "Score : 0", "HightScore : 10"), (Scene, Text("Score"), Text("HightScore")));
            p.Do("contact Player Wall", "seconds 5.1", "click onTitle", "frames 2");
            Assert.Equal("Scenes/Menu", Scene);
        }

        [Fact]
        public void J23_TheThirdResultShowsAnInterstitial_TheRewardVideoDoublesTheRunsTags()
        {
            var p = Game(dogTags: 10);
            // ViewAd 2 makes this run's result the third, so it shows an interstitial.
            PlayerPrefs.SetInt("ViewAd", 2);
            KillWalker(p);
            p.Do("trigger Player " + Ref(Live<DogTagManager>().Single()), "frames 1", "contact Player Wall", "seconds 5.1");
            Assert.True(Logged("Interstitial shown"));
            Assert.Equal(("GetDogTag : 2", "TortalDogTag12"), (Text("GetDogTag"), Text("TortalDogTag")));

            p.Do("click ShowRewardBasedVideo", "frames 2");
            Assert.True(Logged("Reward video shown"));
            Assert.Equal("Get4DogTags!!", Text("GetRewordDogtag"));   // on the popup
            // The reward video doubles the run's tags from 2 to 4, raising the stored total from
            // 12 to 16; the video button is then disabled.
            Assert.Equal(("GetDogTag : 4", "TortalDogTag16", 16), (Text("GetDogTag"), Text("TortalDogTag"), PlayerPrefs.GetInt("DogTag")));
            Assert.False(Get<Button>("ShowRewardBasedVideo").interactable);
            p.Do("click closePop");
            Assert.Null(Obj("GetDogtagPop"));
        }

        [Fact]
        public void J24_MusicAndSoundsPlayByNameAtTheOptionVolumes()
        {
            var p = new Play();
            Register("Neo");
            SceneManager.LoadScene("Scenes/Menu");
            // Sets the music to 0.8 and sounds to 0.3 in the Option panel and fixes them with
            // Fixvol.
            p.Do("frames 1", "click OnOption", "slider BgmSlider 0.8", "slider SeSlider 0.3", "frames 1", "click Fixvol");
            p.Do("click StartGame", "seconds 2.1", "frames 3", "show", "push");
            // The first push's Shot is the only sound recorded since the Menu loaded.
            Assert.Equal(new[] { "Shot" }, AudioSource.Played);
            Assert.Contains("bgm: DaedMallGame03 volume 0.8 looping   se volume 0.3", p.Show());
        }
    }
}
