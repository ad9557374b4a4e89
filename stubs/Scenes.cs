// Stand-in for the scene and prefab asset files that Unity would load, which this project does not have:
// the "menu" and "game" scenes and the prefabs, built in code with just the objects the scripts look up.
// No art ships: every sprite is a blank placeholder named after what it shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    static readonly float[] columns = { -4, -2, 0, 2, 4 };

    public static void Build(string scene)
    {
        if (scene == "menu") Menu();
        else Game();
    }

    static void Menu()
    {
        Make("Main Camera", null, 0, 0, "MainCamera").AddComponent<Camera>();
        UIManager ui = Make("UIManager").AddComponent<UIManager>();
        GameObject title = Make("Title", null, 0, 4);
        title.AddComponent<Text>().text = "Archery Defence";
        title.AddComponent<ChineseText>().ChineseString = "弓箭塔防";
        Button("Start", 0, 2, ui.StartGame);
        foreach (int level in LevelDataList.Read().Select(l => l.level).Distinct())
            Button("Level" + level, 0, -level, () => ui.StartGame(level));
        Button("Endless", 0, -5, ui.StartEndlessGame);
    }

    static void Game()
    {
        GameObject dieFX = Prefab("dieFX");
        dieFX.AddComponent<DestroySelf>();
        Prefab("ice");
        Prefab("aim", "Aim");
        Prefab("fingerHint", "SelectBox");
        GameObject arrow = Prefab("arrow1");
        arrow.AddComponent<ArrowController>();
        arrow.AddComponent<Rigidbody2D>();
        Box(arrow, 0.4f, 0.4f);
        Make("sprite", arrow.transform).AddComponent<SpriteRenderer>();
        foreach (Monster m in MonsterList.Read())
        {
            GameObject go = Prefab(m.name);
            MonsterController mc = go.AddComponent<MonsterController>();
            go.AddComponent<Rigidbody2D>();
            Box(go, 1.2f, 1.2f);
            mc.runAnim = new[] { Resources.Load<Sprite>(m.name + "_run1"), Resources.Load<Sprite>(m.name + "_run2") };
            mc.hurtAnim = new[] { Resources.Load<Sprite>(m.name + "_hurt") };
            mc.dieFX = dieFX;
            mc.HPBar = Make("HPBar", go.transform, 0, 0.8f).AddComponent<Image>();
            Make("hurt", go.transform).AddComponent<SpriteRenderer>();
        }
        foreach (Wall w in WallList.Read())
        {
            GameObject go = Prefab(w.name, "Wall");
            WallController wc = go.AddComponent<WallController>();
            Box(go, 1.8f, 0.5f);
            wc.dieFX = dieFX;
            wc.HPbar = Make("HPbar", go.transform, 0, -0.5f).AddComponent<Image>();
            Badge(go.transform);
        }

        Make("Main Camera", null, 0, 0, "MainCamera").AddComponent<Camera>();
        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.shoot = new AudioClip { name = "shoot" };
        audio.monster_dead = new AudioClip { name = "monster_dead" };
        GameObject monsters = Make("Monsters");
        MonsterSpawner spawner = monsters.AddComponent<MonsterSpawner>();
        SkillManager skills = monsters.AddComponent<SkillManager>();
        spawner.spawners = columns.Select((x, i) => Make("spawner" + (i + 1), monsters.transform, x, 8).transform).ToArray();
        GameObject walls = Make("Walls");
        walls.AddComponent<WallSpawner>().spawners =
            columns.Select((x, i) => Make("wallPoint" + (i + 1), walls.transform, x, -1).transform).ToArray();
        GameObject bowParent = Make("Bow", null, 0, -4);
        Badge(bowParent.transform);
        GameObject bow = Make("bow", bowParent.transform);
        bow.AddComponent<SpriteRenderer>();
        BowController bc = bow.AddComponent<BowController>();
        Make("arrowPosition", bow.transform, 0.8f, 0);
        bc.bowChord = Make("chord", bow.transform).AddComponent<SpriteRenderer>();
        bc.bowOpen = Resources.Load<Sprite>("bowOpen");
        bc.bowClose = Resources.Load<Sprite>("bowClose");
        skills.冰冻shadow = Skill("Freeze", -3, skills.全屏冰冻);
        skills.毒shadow = Skill("Poison", 3, skills.全屏毒);
        Box(Make("Fail", null, 0, -2.5f, "Fail"), 12, 0.4f).isTrigger = true;
        Box(Make("Boundary", null, 0, 11, "Boundary"), 16, 1);
        Box(Make("Boundary", null, 0, -8, "Boundary"), 16, 1);
        Box(Make("Boundary", null, -7.5f, 1.5f, "Boundary"), 1, 20);
        Box(Make("Boundary", null, 7.5f, 1.5f, "Boundary"), 1, 20);
        gm.winPanel = Panel("WinPanel", "You win!");
        gm.failPanel = Panel("FailPanel", "You lose!");
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    // A prefab: out of the scene, loaded by name.
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Make(name, null, 0, 0, tag);
        // Unlike a Unity prefab, which is an asset outside any scene, the prefab here is built as
        // a scene object, then dropped from the engine's root list and kept in the stub's prefab
        // table, where Resources.Load finds it by name.
        Engine.roots.Remove(go);
        Resources.prefabs[name] = go;
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width, float height)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static void Badge(Transform owner) =>
        Make("coinText", Make("Coin", Make("Canvas", owner).transform, 0.8f, 0).transform).AddComponent<Text>();

    static Button Button(string name, float x, float y, Action onClick)
    {
        GameObject go = Make(name, null, x, y);
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>(name);
        Button button = go.AddComponent<Button>();
        // Unity's Button.onClick is a UnityEvent that takes handlers through AddListener, while
        // this stub's onClick is simply assigned a plain Action.
        button.onClick = onClick;
        return button;
    }

    // A skill button with its shadow, which runs down while the skill cools.
    static GameObject Skill(string name, float x, Action use)
    {
        GameObject shadow = Make("shadow", Button(name, x, -6, use).transform);
        shadow.AddComponent<Image>();
        shadow.AddComponent<SkillShadow>();
        shadow.SetActive(false);
        return shadow;
    }

    static GameObject Panel(string name, string text)
    {
        GameObject panel = Make(name);
        panel.AddComponent<Text>().text = text;
        panel.SetActive(false);
        return panel;
    }
}
