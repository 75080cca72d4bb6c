/*
 * Tests drive the host scene by scene with text commands given to Play ("frames", "seconds",
 * "tap", "click", "type", "slider", "drag", "offline", "online"). Each test first seeds
 * PlayerPrefs or backend records, then loads a scene. It then checks the active scene, UI texts,
 * played sounds, saved prefs and backend records. The static import of Play provides Scene, Obj,
 * Get, Nth, Text, Register and Records. The Menu and Shop helpers open those screens with a saved
 * user name, and Rows gathers the texts of visible list rows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>J1 to J12: splash, title, menu, shop and ranking, played through the host's scenes.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Passing null leaves no UserName saved, which the J4 tests use to get the name entry
        /// popup.
        /// </summary>
        static Play Menu(string name = "Neo")
        {
            var p = new Play(name: name);
            // The Menu is loaded directly rather than reached through the splash and title scenes.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Menu");
            return p.Do("frames 1");
        }

        /// <summary>The Menu's shop, open, with these dog tags and this luck level saved.</summary>
        static Play Shop(int dogTags, int luckyLevel = 0)
        {
            var p = new Play(name: "Neo");
            PlayerPrefs.SetInt("DogTag", dogTags);
            PlayerPrefs.SetInt("LuckyLevel", luckyLevel);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Menu");
            // After the click, one more frame passes before the tests read the shop's texts and
            // buttons.
            return p.Do("frames 1", "click ShopPopUp", "frames 1");
        }

        /// <summary>
        /// Inactive objects are skipped, so the result counts only visible rows, in Engine.Objects
        /// order. In J9 the OnText rows grow from two to four after a bundle is chosen.
        /// </summary>
        static string[] Rows(string field) =>
            Engine.Objects.Where(o => o.name == field && o.activeInHierarchy).Select(o => o.GetComponent<Text>().text).ToArray();

        [Fact]
        public void J1_SplashCatCriesASecondApartThenTheTitleLoadsWhenTheFadeEnds()
        {
            // The first frame plays the first cry. After 2.1 seconds the cries have alternated
            // three times while the splash is still active, and one more second reaches the title.
            var p = new Play().Do("frames 1");
            Assert.Equal(new[] { "cat-cry1" }, AudioSource.Played);
            p.Do("seconds 2.1");
            Assert.Equal(new[] { "cat-cry1", "cat-cry2", "cat-cry1" }, AudioSource.Played);
            Assert.Equal("Scenes/Splash", Scene);
            p.Do("seconds 1");
            Assert.Equal("Scenes/Title", Scene);
        }

        [Fact]
        public void J2_TitleFetchesRankAndNo1PlaysMusicFadesInAndATapLoadsTheMenu()
        {
            var p = new Play();
            // A saved high score of 700 lets the title's rank fetch produce Rank 4, checked below.
            PlayerPrefs.SetInt("HightScore", 700);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Title");
            p.Do("frames 3");
            Assert.Equal(4, PlayerPrefs.GetInt("Rank"));
            Assert.Equal("Sakura", No1PlayerView.no1Name);
            Assert.Contains("bgm: DeadMallMenu volume 0.5 looping", p.Show());
            // An alpha below 1 after three frames shows the fade has begun to clear.
            Assert.True(Get<Image>("Fade").color.a < 1f);
            p.Do("tap", "frames 1");
            Assert.Equal("Scenes/Menu", Scene);
        }

        [Fact]
        public void J2_UnreachableBackendShowsTheErrorPanelUntilReConnectionAndExitAppQuits()
        {
            // While offline, the title's tap cannot go on, so it stays on the title and shows
            // ErrorPanel instead.
            var p = new Play().Do("offline");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Title");
            p.Do("frames 3", "tap", "frames 1");
            Assert.Equal("Scenes/Title", Scene);
            Assert.NotNull(Obj("ErrorPanel"));

            p.Do("click ReConnection", "frames 3");
            Assert.Null(Obj("ErrorPanel"));
            p.Do("tap");   // still unreachable: the panel shows again
            Assert.NotNull(Obj("ErrorPanel"));
            // Only after going back online does ReConnection followed by a tap reach the Menu.
            p.Do("online", "click ReConnection", "frames 3");
            Assert.Null(Obj("ErrorPanel"));
            p.Do("tap", "frames 1");
            Assert.Equal("Scenes/Menu", Scene);

            // A second fresh run checks the panel's other button, ExitApp, which sets
            // QuitRequested.
            p = new Play().Do("offline");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Title");
            p.Do("frames 3", "tap", "click ExitApp");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void J3_MenuShowsTheNo1PlayerFetchedOnTheTitle()
        {
            // The No1 player is fetched on the title, and the Menu shows it without a new fetch of
            // its own.
            var p = new Play("Scenes/Title", "Neo").Do("frames 3", "tap", "frames 1");
            Assert.Equal("Name : Sakura", Text("No1Name"));
            Assert.Equal("Score : 1520", Text("No1Score"));
            Assert.Equal("Word : ゾンビなんかこわくない！", Text("No1Comment"));
        }

        [Fact]
        public void J4_FirstLaunchRegistersAFreeName()
        {
            var p = Menu(name: null);
            Assert.NotNull(Obj("InputNamePop"));
            // The first two frames save and show the name locally; the two frames at 173 let the
            // backend record appear.
            p.Do("type NameField Neo", "click EntryName", "frames 2");
            Assert.Null(Obj("InputNamePop"));
            Assert.Equal("Neo", PlayerPrefs.GetString("UserName"));
            Assert.Equal("Neo", Get<TextMesh>("UserName").text);
            p.Do("frames 2");
            var me = Records().Single(r => (string)r["UserName"] == "Neo");
            // The UserId saved on the phone is the ObjectId the backend gave the new record.
            Assert.Equal(me.ObjectId, PlayerPrefs.GetString("UserId"));
            Assert.Equal(0, me["HightScore"]);
            // Going to Ranking and back reloads the Menu, which then shows the saved id.
            p.Do("click GoRanking", "frames 1", "click GoMenu", "frames 2");
            Assert.Equal("Id : " + me.ObjectId, Text("UserId"));
        }

        [Fact]
        public void J4_NameTooLongEmptyOrTakenIsRefused()
        {
            var p = Menu(name: null);
            // "NineChars" has nine letters, one over the limit of 8, and the refused text is
            // cleared from the field.
            p.Do("type NameField NineChars", "click EntryName");
            Assert.Equal("8 characters or less", Text("NameMessage"));
            Assert.Equal("", Get<InputField>("NameField").text);
            p.Do("click EntryName");
            Assert.Equal("Please enter at least one letter", Text("NameMessage"));
            // Kenji already exists in the backend records, so this name is refused as a duplicate.
            p.Do("type NameField Kenji", "click EntryName", "frames 2");
            Assert.Equal("Duplicate name", Text("NameMessage"));
            Assert.NotNull(Obj("InputNamePop"));
            Assert.False(PlayerPrefs.HasKey("UserName"));
        }

        [Fact]
        public void J4_BackendErrorShowsTheErrorPopupThatClosesOrQuits()
        {
            // An offline registration shows NameErrorPop and saves no name; a second offline try
            // at 204 offers ExitApp.
            var p = Menu(name: null).Do("offline", "type NameField Neo", "click EntryName", "frames 3");
            Assert.NotNull(Obj("NameErrorPop"));
            Assert.False(PlayerPrefs.HasKey("UserName"));
            p.Do("click CloseErrorPop");
            Assert.Null(Obj("NameErrorPop"));
            p.Do("type NameField Neo", "click EntryName", "frames 3", "click ExitApp");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void J5_MenuShowsTheSavedStatus()
        {
            // With nothing saved, the high score and rank show placeholder words, and the score is
            // red.
            var p = Menu();
            Assert.Equal("HighScore : EmptyScore", Text("HighScore"));
            Assert.Equal(Color.red, Get<Text>("HighScore").color);
            Assert.Equal("Rank\nEmptyRank", Text("UserRank"));

            PlayerPrefs.SetInt("HightScore", 700);
            PlayerPrefs.SetInt("Rank", 4);
            PlayerPrefs.SetString("UserId", "abc123");
            PlayerPrefs.SetString("Coment", "hi all");
            PlayerPrefs.SetInt("DogTag", 12345);
            // The Menu is reloaded so it reads the prefs set just above.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Menu");
            p.Do("frames 1");
            Assert.Equal("HighScore : 700", Text("HighScore"));
            Assert.Equal("Rank\nSt.4", Text("UserRank"));
            Assert.Equal("Id : abc123", Text("UserId"));
            Assert.Equal("hi all", Get<TextMesh>("UserComent").text);
            // 12345 is shown with a thousands separator.
            Assert.Equal("12,345", Text("DogTagCount"));
        }

        [Fact]
        public void J6_CommentIsCheckedSavedAndWrittenToTheRanking()
        {
            var p = new Play();
            // The player is registered on the backend first, so saving a comment has a record to
            // update.
            var me = Register("Neo");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Menu");
            p.Do("frames 1", "click ComentPop");
            // A 30-character comment is refused with this message, and a second click gets the
            // empty-comment message.
            p.Do("type ComentField " + new string('x', 30), "click EntryComent");
            Assert.Equal("*30 characters or less", Text("ComentMessage"));
            p.Do("click EntryComent");
            Assert.Equal("*Enter one or more letters", Text("ComentMessage"));
            Assert.NotNull(Obj("InputComentPop"));

            p.Do("type ComentField Run fast", "click EntryComent");
            Assert.Null(Obj("InputComentPop"));
            Assert.Equal("Run fast", PlayerPrefs.GetString("Coment"));
            Assert.Equal("Run fast", Get<TextMesh>("UserComent").text);
            // Two frames let the saved comment reach the player's backend record.
            p.Do("frames 2");
            Assert.Equal("Run fast", Records().Single(r => r.ObjectId == me.ObjectId)["Coment"]);
        }

        [Fact]
        public void J7_OptionSlidersSetTheVolumesAtOnceFixvolSavesAndCloseRestores()
        {
            // Slider values 0.8 and 0.3 are shown as 80 and 30 and are applied to the audio at
            // once, before any save.
            var p = Menu().Do("click OnOption", "frames 1", "slider BgmSlider 0.8", "slider SeSlider 0.3", "frames 2");
            Assert.Equal("音量80", Text("BgmVolText"));
            Assert.Equal("音量30", Text("SeVolText"));
            Assert.Contains("bgm: DeadMallMenu volume 0.8 looping   se volume 0.3", p.Show());
            // Fixvol stores the BGM volume in PlayerPrefs and closes the option popup.
            p.Do("click Fixvol");
            Assert.Equal(0.8f, PlayerPrefs.GetFloat("BgmVol"));
            Assert.Null(Obj("OptionPop"));

            // A change to 0.2 followed by Close puts back the saved 0.8, both in AudioManager and
            // in the playing music.
            p.Do("click OnOption", "slider BgmSlider 0.2", "frames 1", "click Close", "frames 1");
            Assert.Equal(0.8f, AudioManager.m_BgmVol);
            Assert.Contains("volume 0.8", p.Show());
        }

        [Fact]
        public void J8_LuckUpgradeTakesThePriceAndRaisesTheLevel()
        {
            // At level 0 the upgrade costs 2 tags and gives +30%. Buying it leaves 5 - 2 = 3 tags,
            // sets Lucky to 30 and level 1, and the next step is shown as +60% for 4 tags.
            var p = Shop(5);
            Assert.Equal("LuckyUp+30%UP!!\n2DogTag", Text("LuckyInfo"));
            Assert.Null(Obj("NoDogTag"));
            p.Do("click OnLuckUp", "frames 1");
            Assert.Equal(3, PlayerPrefs.GetInt("DogTag"));
            Assert.Equal(30f, UserDatas.UserData.Lucky);
            Assert.Equal(1, PlayerPrefs.GetInt("LuckyLevel"));
            Assert.Equal("LuckyUp+60%UP!!\n4DogTag", Text("LuckyInfo"));
        }

        [Fact]
        public void J8_TooFewDogTagsDisableTheUpgradeAndTheTableEndShowsMax()
        {
            // One tag is below the level-0 price of 2, so the button is disabled and NoDogTag
            // appears.
            var p = Shop(1);
            Assert.False(Get<Button>("OnLuckUp").interactable);
            Assert.NotNull(Obj("NoDogTag"));

            // Level 3 is past the end of the table, so MAX!! is shown even with 100 tags.
            Shop(100, luckyLevel: 3);
            Assert.Equal("MAX!!", Text("LuckyInfo"));
            Assert.False(Get<Button>("OnLuckUp").interactable);
        }

        [Fact]
        public void J9_AmmoBundlesAreChosenPaidForAndCarriedIntoTheGame()
        {
            // With 250 tags the third bundle, priced 300, cannot be chosen.
            var p = Shop(250);
            Assert.Equal(new[] { "MushinGunx10\n100DogTag", "MushinGunx50\n200DogTag", "MushinGunx100\n300DogTag",
                                 "ShotGunx10\n100DogTag", "ShotGunx50\n200DogTag", "ShotGunX100\n300DogTag" }, Rows("ItemName"));
            Assert.Equal(new[] { "Non", "Non" }, Rows("OnText"));
            Assert.False(Nth<Button>("OnUse", 3).interactable);

            // Choosing the first bundle pays 100, leaving 150. The 200 bundle is then
            // unaffordable, and clicking the first bundle again at 305 returns the tags, back to
            // 250.
            p.Do("click OnUse#1");
            Assert.Equal(150, Get<Menu.MenuMgr>("MenuMgr").userData.Dogtag);
            Assert.Equal(new[] { "ON", "Non", "Non", "Non" }, Rows("OnText"));
            Assert.False(Nth<Button>("OnUse", 2).interactable);
            p.Do("click OnUse#1");
            Assert.Equal(250, Get<Menu.MenuMgr>("MenuMgr").userData.Dogtag);

            // The choice is paid for when the game starts: 150 tags are saved, and the game
            // enables the machine gun with its ammo count.
            p.Do("click OnUse#1", "click StartGame", "seconds 2.1");
            Assert.Equal("Scenes/GameMain", Scene);
            Assert.Equal(150, PlayerPrefs.GetInt("DogTag"));
            p.Do("frames 1");
            Assert.Equal(" x 30", Text("MushinGunText"));
            Assert.True(Get<Button>("onWeponMasingun").interactable);
        }

        [Fact]
        public void J10_MenuNavigation()
        {
            var p = Menu();
            PlayerPrefs.SetInt("DogTag", 7);
            // Starting the game plays Shot and then DeadMallVo, sets the model running and moves
            // it left of x = 3. GameMain loads two seconds later.
            p.Do("click StartGame", "frames 2");
            Assert.Equal(new[] { "Shot", "DeadMallVo" }, AudioSource.Played.Skip(AudioSource.Played.Count - 2));
            Assert.True(Get<Animator>("PlayerModel").GetBool("isRun"));
            Assert.True(Obj("PlayerModel").transform.position.x < 3f);
            p.Do("seconds 2");
            Assert.Equal("Scenes/GameMain", Scene);

            p = Menu().Do("click GoRanking", "frames 1");
            Assert.Equal("Scenes/Ranking", Scene);

            // Opening one popup from another closes the first: shop, then house, then options.
            p = Menu().Do("click ShopPopUp");
            Assert.NotNull(Obj("ShopPopup"));
            p.Do("frames 1", "click CoseShopPopUp", "click HousePopUp");
            Assert.Null(Obj("ShopPopup"));
            Assert.NotNull(Obj("HousePopup"));
            p.Do("click CoseHousePopUp", "click OnOption");
            Assert.Null(Obj("HousePopup"));
            Assert.NotNull(Obj("OptionPop"));

            // AllDataDel returns to the title and removes the saved UserName.
            p.Do("click AllDataDel", "frames 1");
            Assert.Equal("Scenes/Title", Scene);
            Assert.False(PlayerPrefs.HasKey("UserName"));
        }

        [Fact]
        public void J11_PagedScrollSnapsToTheNearestPageAndAFlickMovesOnePage()
        {
            var p = Menu().Do("click HousePopUp", "frames 1");
            var content = Get<PageScrollRect>("HouseScroll").content;
            // A drag of -400 passes half of a 640 page, so the content snaps to -640. A drag of 3
            // leaves it there, while a drag of 100, under half a page, still moves it back one
            // page to 0.
            p.Do("drag HouseScroll -400");
            Assert.Equal(-640f, content.anchoredPosition.x);
            p.Do("drag HouseScroll 3");
            Assert.Equal(-640f, content.anchoredPosition.x);
            p.Do("drag HouseScroll 100");
            Assert.Equal(0f, content.anchoredPosition.x);
        }

        [Fact]
        public void J12_RankingListsTheTop50WithSharedRanksAndTheOwnNameInGreen()
        {
            var p = new Play();
            // The player is registered with 700 points and a comment, so their row sits among the
            // backend's other records.
            Register("Neo", 700, "hello");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Ranking");
            p.Do("frames 2");
            Assert.Equal(new[] { "Sakura", "Kenji", "Momo", "Neo", "Taro", "Luna", "Rex" }, Rows("RankName"));
            // Tied scores share a rank, and the next rank is not skipped: 1, 2, 2, 3.
            Assert.Equal(new[] { "1", "2", "2", "3", "4", "5", "6" }, Rows("RankNo"));
            Assert.Equal("700Pt", Rows("RankScore")[3]);
            Assert.Equal("【コメント】\nhello", Rows("RankComent")[3]);
            var names = Engine.Objects.Where(o => o.name == "RankName").Select(o => o.GetComponent<Text>()).ToList();
            // Only the player's own row, the fourth, shows the name in green.
            Assert.Equal(Color.green, names[3].color);
            Assert.NotEqual(Color.green, names[0].color);
            p.Do("click GoMenu", "frames 1");
            Assert.Equal("Scenes/Menu", Scene);
        }
    }
}
