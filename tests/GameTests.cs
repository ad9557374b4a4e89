/*
 * Plays the game through Player as a user would: load the menu, press a button, then click objects
 * and pass game time in 0.02-second frames, checking monsters, walls, the bow, coins, skills and
 * panels. The tests share static singletons such as GameManager.Instance and the process-wide
 * console, so parallel runs are switched off. The constructor captures console output so that the
 * "sound: ..." lines written during play can be checked.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays as the player does: the menu's buttons, clicks, and game time in fixed frames.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets an empty writer and sees only
    /// its own sound lines.
    /// </summary>
    readonly StringWriter console = new StringWriter();

    public GameTests() => Console.SetOut(console);

    /// <summary>
    /// The menu is loaded afresh each time, so a test starts from a new game whatever scene the
    /// last test left. Press also passes one frame.
    /// </summary>
    static void Play(string button)
    {
        SceneManager.LoadScene("menu");
        Player.Press(button);
    }

    static MonsterController[] Monsters() => MonsterSpawner.Instance.GetComponentsInChildren<MonsterController>();
    /// <summary>
    /// Column is an index into the five spawn points, 0 to 4. The result is null once that wall is
    /// destroyed.
    /// </summary>
    static WallController Wall(int column) => WallSpawner.Instance.spawners[column].GetComponentInChildren<WallController>();
    /// <summary>
    /// The coin badge is active only while its owner's upgrade can be paid for. The bow and wall
    /// tests switch it off at 29 and 49 coins and on at 30 and 50.
    /// </summary>
    static bool Badge(Component owner) => owner.transform.Find("Canvas/Coin").gameObject.activeSelf;
    static string Sprite(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void MenuStartsTheChosenLevel()
    {
        Play("Level2");
        Assert.Equal(2, GameData.nowLevel);
        // Only one frame has passed since the press, so just the first monster of the level
        // exists.
        Assert.Equal("monster1(Clone)", Monsters().Single().gameObject.name);
        Play("Start");
        Assert.Equal(1, GameData.nowLevel);
        Assert.Equal("monster0(Clone)", Monsters().Single().gameObject.name);
    }

    [Fact]
    public void EndlessSendsAWaveDownAllColumnsEverySixToTenSeconds()
    {
        Play("Endless");
        Assert.False(GameData.normalGameMode);
        Assert.All(MonsterSpawner.Instance.spawners, s => Assert.Single(s.GetComponentsInChildren<MonsterController>()));
        Assert.All(Monsters(), m => Assert.Contains(m.gameObject.name, new[] { "monster0(Clone)", "monster1(Clone)", "monster2(Clone)", "monster3(Clone)" }));
        // After 295 frames only the first wave of five is out, with dead monsters counted too. By
        // 10.1 s a second wave has come, which bounds the interval between 5.9 and 10.1 seconds.
        Player.Wait(5.9f);
        Assert.Equal(5, Monsters().Length + GameManager.Instance.nowDie);
        Player.Wait(4.2f);
        Assert.Equal(10, Monsters().Length + GameManager.Instance.nowDie);
    }

    [Fact]
    public void LevelSpawnsItsRowsInOrderThenWins()
    {
        Play("Start");
        MonsterController first = Monsters().Single();
        Assert.Equal(new Vector3(0, 8).ToString(), first.transform.position.ToString());
        Assert.Equal((100, 1f, 20, 10), (first.maxHP, first.speed, first.attackWall, first.coin));
        Player.Wait(3);
        // The second monster of level 1 enters at columns[0], x = -4.
        Assert.Equal(-4, Monsters().Single(m => m != first).transform.position.x);
        // Find sees only active objects, and the panel is built inactive, so null here and
        // non-null later shows it being switched on.
        Assert.Null(Player.Find("WinPanel"));
        Player.Wait(30);
        Assert.Empty(Monsters());
        Assert.NotNull(Player.Find("WinPanel"));
        Assert.True(GameManager.Instance.gameOver);
    }

    [Fact]
    public void ClickedMonsterIsAimedAtShotAndKilled()
    {
        Play("Start");
        Player.Wait(1);
        MonsterController monster = Monsters().Single();
        // A second click on the same monster must not add a second aim marker.
        Player.Click(monster.gameObject);
        Player.Click(monster.gameObject);
        Assert.Single(GameObject.FindGameObjectsWithTag("Aim"));
        Assert.True(BowController.Instance.attackTarget == monster.gameObject);
        Player.Wait(0.8f);
        // 0.5 means one arrow took 50 of the first monster's 100 HP.
        Assert.Equal(0.5f, monster.HPBar.fillAmount);
        Assert.NotNull(Player.Find("hurt"));
        Assert.Contains("sound: shoot", console.ToString());
        Player.Wait(1);
        // == is used instead of Assert.Null because a destroyed Unity object compares equal to
        // null while the C# reference itself stays set.
        Assert.True(monster == null);
        // The monster's coin value of 10 is paid once, and it is counted as one death.
        Assert.Equal((10, 1), (GameManager.Instance.nowCoin, GameManager.Instance.nowDie));
        Assert.NotNull(Player.Find("dieFX(Clone)"));
        Assert.Contains("sound: monster_dead", console.ToString());
        Player.Wait(2);
        // By now dieFX has removed itself, the arrow is gone and the bow has dropped its target.
        Assert.Null(Player.Find("dieFX(Clone)"));
        Assert.Null(Player.Find("arrow1(Clone)"));
        Assert.True(BowController.Instance.attackTarget == null);
    }

    [Fact]
    public void BowUpgradesOnlyWhenAffordableAndNotPastTheLastRow()
    {
        Play("Start");
        Player.Click(Monsters().Single().gameObject);
        Player.Wait(0.5f);
        BowController bow = BowController.Instance;
        // The first upgrade costs 30: with 29 coins the click is refused and nothing is spent.
        GameManager.Instance.AddCoin(29);
        Player.Click(bow.gameObject);
        Assert.False(Badge(bow.transform.parent));
        Assert.Equal((29, 1), (GameManager.Instance.nowCoin, GameManager.Instance.nowArrowID));
        GameManager.Instance.AddCoin(1);
        // The badge is refreshed on a frame, not at AddCoin, so time must pass before it is
        // checked.
        Player.Wait(0.1f);
        Assert.True(Badge(bow.transform.parent));
        Player.Click(bow.gameObject);
        // The 30 coins are spent, and the badge then shows 60, the price of the next upgrade.
        Assert.Equal((0, 2, 22f), (GameManager.Instance.nowCoin, GameManager.Instance.nowArrowID, bow.arrowSpeed));
        Assert.Equal("ArrowSprites/bow2", Sprite(bow));
        Assert.Equal("60", bow.transform.parent.Find("Canvas/Coin/coinText").GetComponent<UnityEngine.UI.Text>().text);
        GameManager.Instance.AddCoin(60);
        Player.Click(bow.gameObject);
        GameManager.Instance.AddCoin(1000);
        Player.Click(bow.gameObject);
        // Row 3 is the last one, so with 1000 coins the click is refused and the badge stays off.
        Assert.Equal((1000, 3), (GameManager.Instance.nowCoin, GameManager.Instance.nowArrowID));
        Assert.False(Badge(bow.transform.parent));
    }

    [Fact]
    public void MonsterDamagesWallAndWallUpgradesKeepingTheDamage()
    {
        Play("Start");
        Assert.All(Enumerable.Range(0, 5), c => Assert.Equal("wall1(Clone)", Wall(c).gameObject.name));
        Player.Wait(9);
        // One hit of attackWall 20 on a 200-HP wall gives 0.9. That is also the damage
        // Attacked(200) needs to destroy a wall in a later test.
        Assert.Equal(0.9f, Wall(2).HPbar.fillAmount);
        Assert.Equal(10, GameManager.Instance.nowCoin);
        Assert.False(Badge(Wall(2)));
        GameManager.Instance.AddCoin(40);
        Player.Wait(0.1f);
        Assert.True(Badge(Wall(2)));
        Player.Click(Wall(2).gameObject);
        Assert.Equal("wall2(Clone)", Wall(2).gameObject.name);
        // The upgrade costs 50 (10 + 40). Keeping the 20 lost HP, 0.95 fits a wall2 maximum of
        // 400, since 1 - 20/400 = 0.95.
        Assert.Equal(0.95f, Wall(2).HPbar.fillAmount);
        Assert.Equal(0, GameManager.Instance.nowCoin);
        Assert.False(Badge(Wall(2)));
    }

    [Fact]
    public void WallUpgradeRefusedWhenPoorPausedOverOrLast()
    {
        Play("Start");
        GameManager.Instance.AddCoin(49);
        Player.Click(Wall(0).gameObject);
        GameManager.Instance.AddCoin(1);
        GameManager.Instance.gamePause = true;
        Player.Click(Wall(0).gameObject);
        GameManager.Instance.gamePause = false;
        GameManager.Instance.gameOver = true;
        Player.Click(Wall(0).gameObject);
        // All three clicks were refused: 49 coins is too few, and at 50 coins the game is first
        // paused, then over.
        Assert.Equal(("wall1(Clone)", 50), (Wall(0).gameObject.name, GameManager.Instance.nowCoin));
        GameManager.Instance.gameOver = false;
        GameManager.Instance.AddCoin(1000);
        Player.Click(Wall(0).gameObject);
        Player.Click(Wall(0).gameObject);
        Player.Click(Wall(0).gameObject);
        // Two upgrades cost 50 + 100 = 150 (1050 - 900), and the third click is refused at the
        // last wall.
        Assert.Equal(("wall3(Clone)", 900), (Wall(0).gameObject.name, GameManager.Instance.nowCoin));
    }

    [Fact]
    public void WallDestroyedAtZeroLetsAMonsterEndTheGame()
    {
        Play("Start");
        Wall(2).Attacked(200);
        Player.Wait(0.1f);
        Assert.Null(Wall(2));
        Assert.NotNull(Player.Find("dieFX(Clone)"));
        Assert.Contains("sound: monster_dead", console.ToString());
        // With wall 2 gone, a monster on that column reaches the Fail trigger and the game is
        // lost.
        Player.Wait(11);
        Assert.True(GameManager.Instance.gameOver);
        Assert.NotNull(Player.Find("FailPanel"));
        Player.Wait(30);
        // Killing every monster after a loss must not bring up the win panel as well.
        Array.ForEach(Monsters(), m => m.Attacked(1000));
        Player.Wait(0.1f);
        Assert.Null(Player.Find("WinPanel"));
    }

    [Fact]
    public void FreezeStopsEveryMonsterForTwoSeconds()
    {
        Play("Start");
        Player.Wait(1);
        MonsterController monster = Monsters().Single();
        GameManager.Instance.AddCoin(100);
        Player.Press("Freeze");
        monster.中冰();
        Vector3 frozenAt = monster.transform.position;
        string sprite = Sprite(monster);
        // The freeze cost exactly the 100 coins added.
        Assert.Equal(0, GameManager.Instance.nowCoin);
        Assert.NotNull(monster.transform.Find("ice(Clone)"));
        Player.Wait(1.5f);
        // Positions are compared as text. Both the position and the sprite stay unchanged while
        // frozen, so the monster neither moves nor animates.
        Assert.Equal(frozenAt.ToString(), monster.transform.position.ToString());
        Assert.Equal(sprite, Sprite(monster));
        Player.Wait(1);
        Assert.Null(monster.transform.Find("ice(Clone)"));
        Assert.True(monster.transform.position.y < frozenAt.y);
    }

    [Fact]
    public void PoisonHurtsEveryMonsterEveryHalfSecondForTwoSeconds()
    {
        Play("Start");
        MonsterController monster = Monsters().Single();
        GameManager.Instance.AddCoin(100);
        Player.Press("Poison");
        monster.中毒();
        Assert.True(monster.GetComponent<SpriteRenderer>().color.g > monster.GetComponent<SpriteRenderer>().color.r);
        Player.Wait(0.55f);
        // 0.8 means one poison tick took 20 of the monster's 100 HP.
        Assert.Equal(0.8f, monster.HPBar.fillAmount);
        Player.Wait(1.5f);
        Assert.Equal(255, monster.GetComponent<SpriteRenderer>().color.r);
        Player.Wait(1);
        // Precision 3 allows for float error in the sum of several ticks.
        Assert.Equal(0.4f, monster.HPBar.fillAmount, 3);
    }

    [Fact]
    public void PoisonKillsAtZeroAndPays()
    {
        Play("Start");
        MonsterController monster = Monsters().Single();
        monster.Attacked(60);
        monster.中毒();
        // 60 damage leaves 40 HP, and two ticks of 20 take it to zero within 1.1 s, which pays the
        // monster's 10 coins.
        Player.Wait(1.1f);
        Assert.True(monster == null);
        Assert.Equal(10, GameManager.Instance.nowCoin);
    }

    [Theory]
    [InlineData("Freeze")]
    [InlineData("Poison")]
    public void SkillCoolsDownTwentySecondsAndNeedsAHundredCoins(string skill)
    {
        Play("Start");
        GameManager.Instance.AddCoin(99);
        Player.Press(skill);
        Assert.Null(Player.Find("shadow"));
        GameManager.Instance.AddCoin(101);
        Player.Press(skill);
        Player.Press(skill);
        // 200 coins and two presses spend only 100, because the button is disabled while the skill
        // cools.
        Assert.Equal(100, GameManager.Instance.nowCoin);
        Assert.False(Player.Find(skill).GetComponent<UnityEngine.UI.Button>().enabled);
        Player.Wait(10);
        // Halfway through the 20-second cooldown the shadow is about half full, checked to one
        // decimal.
        Assert.Equal(0.5f, Player.Find("shadow").GetComponent<UnityEngine.UI.Image>().fillAmount, 1);
        Player.Wait(10);
        Assert.Null(Player.Find("shadow"));
        Assert.True(Player.Find(skill).GetComponent<UnityEngine.UI.Button>().enabled);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void ArrowWithIceFreezesAndWithDrugPoisons(bool ice, bool drug)
    {
        Play("Start");
        // Play has already built the game scene, which registered a fresh arrow1 prefab, so this
        // setting lasts only for this game.
        Resources.Load<GameObject>("arrow1").GetComponent<ArrowController>().ice = ice;
        Resources.Load<GameObject>("arrow1").GetComponent<ArrowController>().drug = drug;
        Player.Wait(1);
        MonsterController monster = Monsters().Single();
        Player.Click(monster.gameObject);
        Player.Wait(0.8f);
        Assert.Equal(ice, monster.transform.Find("ice(Clone)") != null);
        Assert.Equal(drug, monster.GetComponent<SpriteRenderer>().color.g > monster.GetComponent<SpriteRenderer>().color.r);
    }

    [Fact]
    public void TutorialHintPointsAtTheLowestMonsterOnLevelOneOnly()
    {
        Play("Start");
        Player.Wait(2.9f);
        // The hint appears between 2.9 and 3.4 s, when a second monster exists, and it is parented
        // to the lowest one.
        Assert.Empty(GameObject.FindGameObjectsWithTag("SelectBox"));
        Player.Wait(0.5f);
        MonsterController lowest = Monsters().OrderBy(m => m.transform.position.y).First();
        Assert.Equal(lowest.transform, GameObject.FindGameObjectsWithTag("SelectBox").Single().transform.parent);
        Player.Click(lowest.gameObject);
        Player.Wait(0.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("SelectBox"));
        Play("Level2");
        Player.Wait(5);
        // On level 2 no hint appears, even after 5 seconds.
        Assert.Empty(GameObject.FindGameObjectsWithTag("SelectBox"));
    }

    [Theory]
    [InlineData("zh-CN", "弓箭塔防")]
    [InlineData("en-US", "Archery Defence")]
    public void TitleIsChineseOnlyOnAChineseSystem(string culture, string title)
    {
        // Only the UI culture is set. Main fixes CurrentCulture to invariant for number formats,
        // which is a separate setting.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        SceneManager.LoadScene("menu");
        Player.Wait(0.1f);
        Assert.Equal(title, Player.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
    }
}
