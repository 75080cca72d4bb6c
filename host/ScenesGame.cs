// The host's GameMain scene, built in code. The run goes along -x: enemies, floor pieces and debris
// come from +x toward the player at x = -11.3; the player's shots fly +x. Trigger volumes and
// markers are plain named objects: the user reports touches with `contact` / `trigger`.
using System.Linq;
using GameMain;
using MyCameraShake;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public partial class Host
    {
        /// <summary>A prefab with a script, a box collider, a rigidbody and a renderer.</summary>
        static T Body<T>(string name, string tag, bool trigger = false, bool gravity = false) where T : Component =>
            Parts(Prefab<T>(name, tag), trigger, gravity);

        static T Parts<T>(T c, bool trigger = false, bool gravity = false) where T : Component
        {
            c.gameObject.AddComponent<BoxCollider>().isTrigger = trigger;
            c.gameObject.AddComponent<Rigidbody>().useGravity = gravity;
            c.gameObject.AddComponent<MeshRenderer>();
            return c;
        }

        static GameObject Effect(GameObject parent)
        {
            var fx = Obj("HitEfect", parent, null, false);
            fx.AddComponent<MeshRenderer>();
            return fx;
        }

        static Animator Anim(GameObject go, string controller)
        {
            var a = go.AddComponent<Animator>();
            a.runtimeAnimatorController = new RuntimeAnimatorController { name = controller };
            return a;
        }

        static GameObject Marker(string name, string tag, float x, float y)
        {
            var go = At(Obj(name, null, tag), x, y);
            go.AddComponent<BoxCollider>().isTrigger = true;
            return go;
        }

        static void Game()
        {
            var canvas = Common();
            var load = LoadPanel(canvas);
            var shaker = At(Obj("Main Camera", null, "MainCamera"), 0, 0, -10).AddComponent<CameraShaker>();

            // HUD
            var gm = Obj("GameManager", null, "GameMgr").AddComponent<GameManager>();
            Set(gm, "ScoreText", Txt(canvas, "Score"));
            Set(gm, "HightScoreText", Txt(canvas, "HightScore"));
            gm.Level_strig = Txt(canvas, "Floor");
            gm.BossLevel_string = Txt(canvas, "BossLevel");
            Btn(canvas, "StopGame", gm.StopGame);
            var stop = Obj("StopPanel", canvas, null, false);
            Txt(stop, "StopText", "PAUSE");
            Btn(stop, "ReGame", gm.ReGame);
            Btn(stop, "GoMenu", gm.GoMenu);
            Set(gm, "stopPanel", stop);
            var phase = Obj("PhaseUp", canvas, null, false);
            phase.AddComponent<Text>().text = "PHASE UP!!";
            phase.AddComponent<TypefaceAnimator>();
            Set(gm, "gojPupTxt", phase);
            var bossPanel = Obj("BossPanel", canvas);
            var alert = bossPanel.AddComponent<Animation>();
            alert.clip = Clip("BossAlert", 2f);
            alert.playAutomatically = false;
            Txt(bossPanel, "BossAlertText", "WARNING!! BOSS");
            gm._boosPanel = bossPanel;
            Set(gm, "SceneLoad", load);
            gm._cameraShaker = shaker;
            Set(gm, "Manager", gm);
            gm.next_BossCount = new[] { 2, 3, 3, 3, 3 };
            gm.next_level = new[] { 0, 1, 2, 3, 4 };
            gm.next_respontime = new[] { 1.5f, 1.5f, 1.2f, 1f, 1f };

            // player, with its weapons (Wepon on the player so item pickups reach it)
            var player = At(Obj("Player", null, "Player"), -11.29691f, -7.215f, 0, -180);
            var wepon = player.AddComponent<Wepon>();
            Anim(player, "Player");
            var box = player.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.09f, 0);
            box.size = new Vector3(0.11f, 0.16f, 0.23f);
            player.AddComponent<Rigidbody>().useGravity = true;
            var pc = player.AddComponent<Player_Ctl>();
            pc.jumpMove = 15;
            pc.DownGravity = 30;
            Set(pc, "PlayerName", Mesh3D(player, "PlayerName"));
            var bulletPos = Obj("BulletPos", player);
            bulletPos.transform.localPosition = new Vector3(-1.5f, 1, 0); // world: 1.5 ahead (+x), facing +x shots
            Set(pc, "BulletPos", bulletPos);
            var models = new GameObject[3];
            string[] kinds = { "Pistol", "MashinGun", "ShotGun" };
            for (int i = 0; i < 3; i++)
            {
                models[i] = Obj(kinds[i] + "Model", player, null, i == 0);
                models[i].AddComponent<MeshRenderer>();
            }
            Set(pc, "Wepon", models);
            Set(pc, "wepon", wepon);
            Set(pc, "clip", new[]
            {
                Clip("PistolRun"), Clip("MashinGunRun"), Clip("MashinGunJump"), Clip("MashinGunAttack"),
                Clip("ShotGunRun"), Clip("ShotGunJump"), Clip("PistolJump"), Clip("PistolAttack")
            });
            Set(pc, "_gameMgr", gm);
            var bullet = Body<Bullte>("Bullet", "Bullet");
            Set(bullet, "HitEfect", Effect(bullet.gameObject));
            Set(pc, "bullet", bullet.gameObject);
            var shell = Body<ShotGunBullte>("ShotGunBullet", "ShotBullet", trigger: true);
            shell.thisCol = shell.GetComponent<BoxCollider>();
            Set(shell, "HitEfect", Effect(shell.gameObject));
            Set(pc, "shotGunBullte", shell.gameObject);

            // weapon buttons and counts
            Set(wepon, "Gun", Btn(canvas, "onWeponPistol", wepon.onWeponPistol));
            Set(wepon, "MashinGun", Btn(canvas, "onWeponMasingun", wepon.onWeponMasingun));
            Set(wepon, "ShotGun", Btn(canvas, "onWeponShotgun", wepon.onWeponShotgun));
            Set(wepon, "MushinGunText", Txt(canvas, "MushinGunText"));
            Set(wepon, "ShotGunText", Txt(canvas, "ShotGunText"));
            Set(wepon, "SelectImage", new[]
            {
                Img(canvas, "SelectPistol", "SelectPistol").gameObject, Img(canvas, "SelectMashinGun", "SelectMashinGun").gameObject,
                Img(canvas, "SelectShotGun", "SelectShotGun").gameObject
            });
            Img(canvas, "Shot", "ShotButton"); // the shot button: `push` / `release`

            // the stage (after the player: its Ground acts after the player's own FixedUpdate)
            var stage = At(Obj("Stage", null, "Stage"), 0, -8);
            stage.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "StageFloor" };
            stage.AddComponent<BoxCollider>();
            stage.AddComponent<Stage>()._player = pc;
            stage.AddComponent<Ground>().player = player.GetComponent<Rigidbody>();

            // markers the user touches things with
            Marker("LookAtLine", null, 2, -7);
            Marker("DogTagMoveLine", null, 0, -7.5f);
            Marker("OnEnemyStart", "OnEnemyStart", 25, -8);
            Marker("OnEnemyEnd", "OnEnemyEnd", 0, -8);
            Marker("OnEnemyDel", "OnEnemyDel", -25, -7);
            Marker("DelArea", "DelArea", 0, -20);
            Marker("DelBullet", "DelBullet", 30, -7);
            Marker("Wall", "wall", 20, -6).GetComponent<BoxCollider>().isTrigger = false;

            // spawn points: enemies face -x (forward), floor pieces scroll along their right (-x)
            var mallPoint = At(Obj("MallPoint"), 40, -8, 0, 180);
            Set(gm, "MallPoint", mallPoint);
            Set(gm, "EnemyPoint", new[]
            {
                At(Obj("EnemyPoint0"), 14, -7.2f, 0, -90), At(Obj("EnemyPoint1"), 36, -5, 1, -90), At(Obj("EnemyPoint2"), 16, -1.05f, 1, -90)
            });
            Set(gm, "GarekiPoint", new[] { At(Obj("GarekiPoint0"), 30, -7.2f), At(Obj("GarekiPoint1"), 30, -6.5f) });

            // pickups and enemies
            var dogTag = Body<DogTagManager>("DogTag", "DogTag", trigger: true, gravity: true);
            dogTag.rd = dogTag.GetComponent<Rigidbody>();
            dogTag._downMovespeed = 5;
            var item = Body<ItemBox>("ItemBox", "Item", trigger: true);
            item.Model = new[] { Obj("MashinGunBox", item.gameObject, null, false), Obj("ShotGunBox", item.gameObject, null, false) };
            foreach (var m in item.Model) m.AddComponent<MeshRenderer>();

            Enemy_Ctl Walker(string name, GameObject parent = null)
            {
                var e = parent == null ? Body<Enemy_Ctl>(name, "Enemy") : Parts(Obj(name, parent, "Enemy").AddComponent<Enemy_Ctl>());
                Anim(e.gameObject, "Zombie");
                e.NameText = Mesh3D(e.gameObject, "NameText", "Zombie");
                e.hp = 3;
                e.move_sp = new[] { 1f, 1.2f, 1.4f, 1.6f, 2f };
                e.upmove_sp = new[] { 1f, 1.2f, 1.4f, 1.6f, 2f };
                Set(e, "Item", item.gameObject);
                Set(e, "_dogTagItem", dogTag.gameObject);
                Set(e, "target", player.transform);
                return e;
            }
            var crow = Body<CrowEnemy>("Crow", "Crow");
            crow._dogTag = dogTag.gameObject;
            Set(gm, "Enemys", new[] { Walker("Zombie0").gameObject, Walker("Zombie1").gameObject, Walker("Zombie2").gameObject, crow.gameObject });

            // floor pieces: each spawns, inside its zone, a walker held by a holder turned so that the
            // walker faces -x while the piece scrolls along its right
            var mallSpawn = Engine.Prefab(Obj("MallSpawn"));
            Walker("MallZombie", mallSpawn).transform.localEulerAngles = new Vector3(0, 90, 0);
            var floors = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var f = Prefab<MallObje>("Floor" + i);
                f.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                f.gameObject.AddComponent<MeshRenderer>();
                Set(f, "MallEnemy", new[] { mallSpawn });
                floors[i] = f.gameObject;
            }
            Set(gm, "MallObje", floors);
            var debris = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                var d = Prefab<GarekiMove>("Gareki" + i, "gareki");
                d.gameObject.AddComponent<BoxCollider>();
                d.gameObject.AddComponent<MeshRenderer>();
                debris[i] = d.gameObject;
            }
            Set(gm, "GarekiObje", debris);

            // the boss: its Attack clip's animation event fires InstansBullet
            var boss = Body<BossCtr>("Boss", "Boss", trigger: true);
            At(boss.gameObject, 6, -6);
            var bossAnim = Anim(boss.gameObject, "Boss");
            bossAnim.triggerEvents["Attack"] = "InstansBullet";
            boss.NameText = Mesh3D(boss.gameObject, "NameText");
            boss._bulletPos = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                boss._bulletPos[i] = Obj(new[] { "BulletPosDown", "BulletPosMiddle", "BulletPosUp" }[i], boss.gameObject);
                boss._bulletPos[i].transform.localPosition = new Vector3(-1, -1.2f + 1.2f * i, 0);
            }
            var shots = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var b = Body<EnemyBullet>("BossBullet" + i, "Enemy");
                b._mesh = b.GetComponent<MeshRenderer>();
                Set(b, "HitEfect", Effect(b.gameObject));
                shots[i] = b.gameObject;
            }
            boss._bulletBoss1 = new[] { shots[0], shots[1] };
            boss._bulletBoss2 = new[] { shots[0], shots[1] };
            boss._bulletBoss3 = boss._bulletBoss4 = boss._bulletBossFinal = shots;
            var bossMesh = Obj("BossMesh", boss.gameObject);
            boss._skinMesh = bossMesh.AddComponent<SkinnedMeshRenderer>();
            boss._bossMesh = new[] { "Boss1", "Boss2", "Boss3", "Boss4", "BossFinal" }.Select(n => new Mesh { name = n }).ToArray();
            Set(boss, "_clip", new[] { Clip("SG_attackLow"), Clip("SG_attackMiddle"), Clip("SG_attackHigh") });
            boss._dogTag = dogTag.gameObject;
            boss._doropDogTagNum = new[] { 3, 3, 4, 4, 5 };
            boss.minTime = new[] { 1f, 0.8f, 0.8f, 0.6f, 0.5f };
            boss.maxTime = new[] { 2f, 1.6f, 1.5f, 1.2f, 1f };
            boss.minBh = new[] { 0, 0, 0, 0, 0 };
            boss.maxBh = new[] { 2, 2, 2, 2, 2 };
            Set(gm, "Boss", boss.gameObject);

            // result popup and ads
            var ad = Obj("AdManager").AddComponent<AdManager>();
            var retry = Obj("RetryPopUp", canvas, null, false);
            var rm = retry.AddComponent<RetryManager>();
            Set(rm, "BG", Img(retry, "ResultBG").gameObject);
            Set(rm, "BGImage", Sprites("BG_Enemy1", "BG_Enemy2", "BG_Enemy3", "BG_Crow", "BG_Gareki", "BG_Wall"));
            foreach (var (field, name) in new[]
            {
                ("Score", "ResultScore"), ("HightScore", "ResultHightScore"), ("HightScoreMesse", "HightScoreMesse"),
                ("ToEnemyMasseg", "ToEnemyMasseg"), ("EnemyMasseg", "EnemyMasseg"), ("GetDogTag", "GetDogTag"),
                ("TortalDogTag", "TortalDogTag")
            }) Set(rm, field, Txt(retry, name));
            Set(rm, "SceneLoad", load);
            Set(rm, "SceneLoadPanel", load.gameObject);
            Set(rm, "_adManager", ad);
            Set(rm, "GM", gm);
            Set(rm, "Player", pc);
            rm._adButton = Btn(retry, "ShowRewardBasedVideo", ad.ShowRewardBasedVideo);
            Btn(retry, "onRetry", rm.onRetry);
            Btn(retry, "onTitle", rm.onTitle);
            var pop = Obj("GetDogtagPop", canvas, null, false);
            rm._getRewordDogtag = Txt(pop, "GetRewordDogtag");
            Btn(pop, "closePop", ad.closePop);
            ad.GM = gm;
            ad._retryManager = rm;
            ad._getDogtagPop = pop;
            Set(gm, "RetryPopUp", retry);
            Set(pc, "rytryManager", rm);

            Set(gm, "fade", FadeImage(canvas));
        }
    }
}
