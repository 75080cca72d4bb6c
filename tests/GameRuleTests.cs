/*
 * Plays GameMain through the shared Moves helpers and checks the rules whose outcome turns on a
 * branch: which killer sets which result messages and background, whether a run beats the stored
 * high score, what happens when a bought weapon runs dry, the five-boss progression, enemy names
 * when no other player exists, a pause during slow motion, and how often an interstitial appears.
 * Each test builds its run with a new Play.
 */
using System.Collections.Generic;
using System.Linq;
using GameMain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Moves;
using static Tests.Play;

namespace Tests
{
    /// <summary>The rules and branches the game jobs rest on, played through the host's GameMain scene.</summary>
    public class GameRuleTests
    {
        /// <summary>
        /// Reads the Coment field of the one record whose UserName is name; Single throws if no
        /// record, or more than one, has that name.
        /// </summary>
        static object Comment(string name) => Records().Single(r => (string)r["UserName"] == name)["Coment"];

        /// <summary>
        /// A null message means the killer is named after a player, so the expected texts come from
        /// that player's record instead.
        /// </summary>
        [Theory]
        [InlineData("walker", null, "BG_Enemy")]
        [InlineData("boss", null, "BG_Enemy")]
        [InlineData("crow", "カーカー/カラスだよ", "BG_Crow")]
        [InlineData("debris", "ジャンプで避けろ/瓦礫事故発生！", "BG_Gareki")]
        [InlineData("wall", "スライディングで避けろ/壁に激突！！", "BG_Wall")]
        public void EachDeathCauseShowsItsMessageAndBackground(string cause, string message, string background)
        {
            var p = Game();
            GameObject killer = null;
            string touch = "contact Player ";
            // Debris only falls from Level 2, so the boss is beaten first. The boss comes only
            // after three kills and is touched as a trigger; every other killer is touched by
            // contact.
            switch (cause)
            {
                case "walker": killer = WaitFor<Enemy_Ctl>(p); break;
                case "crow": killer = WaitFor<CrowEnemy>(p); break;
                case "debris": BeatBoss(p); killer = WaitFor<GarekiMove>(p, 4); break;
                case "wall": killer = Obj("Wall"); break;
                case "boss":
                    for (int i = 0; i < 3; i++) KillWalker(p);
                    killer = WaitFor<BossCtr>(p, 6);
                    touch = "trigger Player ";
                    break;
            }
            string name = killer.name;
            // The result screen appears about five seconds after death (J22 finds it absent at 4.8
            // s), so 5.1 s lets it be read.
            p.Do(touch + Ref(killer), "seconds 5.1");
            Assert.Contains("PlayerDeath", AudioSource.Played);
            // Because + binds tighter than ??, a null message expects the record's comment, a
            // slash, then the killer's name.
            Assert.Equal(message ?? Comment(name) + "/" + name, Text("EnemyMasseg") + "/" + Text("ToEnemyMasseg"));
            Assert.StartsWith(background, Sprite("ResultBG"));
        }

        /// <summary>
        /// One walker kill makes the run score 10. With an old high of 5 it becomes 10, shows
        /// NewRecord!! and the rank moves from the preset 4 to 7. With 700 nothing is saved and the
        /// rank stays 4.
        /// </summary>
        [Theory]
        [InlineData(5, "NewRecord!!", 10, 7)]
        [InlineData(700, "", 700, 4)]
        public void AScoreAboveTheOldHighIsSavedSentAndRanked_BelowItNothingChanges(int old, string news, int high, int rank)
        {
            var p = Game(score: old);
            PlayerPrefs.SetInt("Rank", 4);
            KillWalker(p);
            p.Do("contact Player Wall", "seconds 5.1", "frames 2");
            Assert.Equal(("10", high.ToString(), news), (Text("ResultScore"), Text("ResultHightScore"), Text("HightScoreMesse")));
            Assert.Equal((high, rank), (PlayerPrefs.GetInt("HightScore"), PlayerPrefs.GetInt("Rank")));
            Assert.Equal(high, Records().Single(r => (string)r["UserName"] == "Neo")["HightScore"]);
        }

        [Theory]
        [InlineData(1, "onWeponMasingun", "MushinGunText", "SelectMashinGun")]
        [InlineData(4, "onWeponShotgun", "ShotGunText", "SelectShotGun")]
        public void AWeaponThatRunsOutFallsBackToThePistol(int bundle, string button, string count, string select)
        {
            var p = GameWith(bundle).Do("click " + button, "frames 2");
            // Fires in half-second bursts until the count reads Enpty; the cap of 20 bursts keeps
            // a count that never empties from looping forever.
            for (int i = 0; i < 20 && Text(count) != "Enpty"; i++) p.Do("push", "seconds 0.5", "release", "frames 1");
            p.Do("frames 2");
            Assert.Equal("Enpty", Text(count));
            Assert.Null(Obj(select));
            Assert.NotNull(Obj("SelectPistol"));
            Assert.NotNull(Obj("PistolModel"));
            Assert.False(Get<Button>(button).interactable);
            // Proves the pistol still fires: a single press adds exactly one live bullet.
            int bullets = Live<Bullte>().Count;
            p.Do("push", "release", "frames 1");
            Assert.Equal(bullets + 1, Live<Bullte>().Count);
        }

        [Fact]
        public void BossesComePastTheirKillCountsWithHpByLevelAndEachDefeatRaisesTheFloor()
        {
            var p = Game();
            // Entry b holds boss b's kill count, pistol hits, level label, mesh and the floor
            // shown after its defeat; the last two defeats both leave FinalFloor.
            int[] kills = { 3, 4, 4, 4, 4 }, hp = { 30, 80, 150, 300, 1000 };
            string[] level = { "Boss_1", "Boss_2", "Boss_3", "Boss_4", "Boss_Final" };
            string[] mesh = { "Boss1", "Boss2", "Boss3", "Boss4", "BossFinal" };
            string[] floor = { "Floor2F", "Floor3F", "Floor5F", "FinalFloor", "FinalFloor" };
            for (int b = 0; b < 5; b++)
            {
                for (int k = 1; k < kills[b]; k++) KillWalker(p);
                Assert.Equal("Normal", Mode);
                KillWalker(p);
                Assert.Equal(("Boss", level[b]), (Mode, Text("BossLevel")));
                Clear(p);
                var boss = WaitFor<BossCtr>(p, 5.5f);
                p.Do("frames 1");
                Assert.Equal(mesh[b], boss.GetComponent<BossCtr>()._skinMesh.sharedMesh.name);
                // Each Shoot is one pistol hit, so hp - 1 shots must leave the collider on and the
                // next turns it off.
                for (int i = 1; i < hp[b]; i++) Shoot(p, boss);
                Assert.True(boss.GetComponent<Collider>().enabled, "boss " + b + " died early");
                Shoot(p, boss);
                Assert.False(boss.GetComponent<Collider>().enabled);
                p.Do("seconds 3");
                Assert.Equal(("Normal", floor[b], b + 1), (Mode, Text("Floor"), GameManager.boss_kille_count));
                Assert.Equal(b < 3, Obj("PhaseUp") != null);
            }
        }

        [Fact]
        public void WithNoOtherPlayerLoadedWalkersAndTheBossKeepTheirOwnNames()
        {
            var p = new Play();
            // Emptying the backend and registering only Neo leaves no other player's name, so the
            // walker keeps its Zombie name and the boss is plain Boss.
            NCMB.NCMBBackend.Clear();
            Register("Neo");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/GameMain");
            var w = WaitFor<Enemy_Ctl>(p.Do("frames 3"));
            Assert.Equal(w.name, w.GetComponent<Enemy_Ctl>().NameText.text);
            Assert.StartsWith("Zombie", w.name);
            for (int i = 0; i < 3; i++) KillWalker(p);
            Clear(p);
            var boss = WaitFor<BossCtr>(p, 5.5f);
            Assert.Equal(("Boss", "Boss"), (boss.name, boss.GetComponent<BossCtr>().NameText.text));
        }

        [Fact]
        public void APauseInTheBossSlowMotionHoldsTillReGame()
        {
            var p = Game();
            BeatBoss(p);
            // BeatBoss returns as the boss dies at time scale 0.1; the pause sets 0 and keeps it
            // through two seconds, and only ReGame sets 1.
            Assert.Equal(0.1f, Time.timeScale);
            p.Do("click StopGame", "seconds 2");
            Assert.Equal((true, 0f), (Obj("StopPanel") != null, Time.timeScale));
            p.Do("click ReGame", "frames 1");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void EveryThirdResultShowsAnInterstitial()
        {
            var p = Game();
            var shown = new List<bool>();
            for (int i = 0; i < 6; i++)
            {
                // Cleared every round so Logged sees only this round's result.
                UnityEngine.Debug.Logged.Clear();
                p.Do("frames 3", "contact Player Wall", "seconds 5.1");
                Assert.NotNull(Obj("RetryPopUp"));
                shown.Add(Logged("Interstitial shown"));
                p.Do("click onRetry", "frames 2");
            }
            // Interstitials come on the third and sixth results only.
            Assert.Equal(new[] { false, false, true, false, false, true }, shown);
        }
    }
}
