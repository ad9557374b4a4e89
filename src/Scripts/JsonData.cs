/*
 * Holds the game's tables for arrows, levels, monsters and walls as serializable records. Each
 * table is wrapped in a list class because JsonUtility reads and writes an object at the top
 * level, not a bare array. Read parses the bundled TextAsset under Resources/Json. ReadPersistent
 * uses a same-named file in Application.persistentDataPath and creates it from the bundled text on
 * the first call. SaveToPersistent overwrites that file with the given list. JsonUtility matches
 * public field names to JSON keys, so renaming a field stops it from loading.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
/// <summary>
/// One arrow level, found by BowController where id equals nowArrowID. name picks the sprites, with
/// "arrow" swapped for "bow" for the bow sprite. attack goes to the arrow, speed sets its velocity
/// and duration is the seconds between shots. coin is the price of the next upgrade, and 0 blocks
/// upgrading.
/// </summary>
[System.Serializable]
public class ArrowData
{
    public int id;
    public string name;
    public int attack;
    public int coin;
    public float speed;
    public float duration;
    public ArrowData(int id,string name,int attack,  int coin,float speed,float duration)
    {
        this.id = id;
        this.name = name;
        this.attack = attack;
        this.coin = coin;
        this.speed = speed;
        this.duration = duration;
    }
}

[System.Serializable]
public class ArrowDataList
{
    /// <summary>
    /// The field name must stay list to match the key in the JSON files.
    /// </summary>
    public List<ArrowData> list;
    public ArrowDataList(List<ArrowData> l)
    {
        list = l;
    }
    /// <summary>
    /// Parses the bundled text on every call, so each caller gets a separate list.
    /// </summary>
    public static List<ArrowData> Read()
    {
        ArrowDataList adl = JsonUtility.FromJson<ArrowDataList>(Resources.Load<TextAsset>("Json/ArrowData").text);
        return adl.list;
    }
    /// <summary>
    /// Once the file exists it takes precedence over the bundled JSON. Changes to the bundled data
    /// therefore don't reach a device that already holds the file until it is overwritten or
    /// removed.
    /// </summary>
    public static List<ArrowData> ReadPersistent()
    {
        if (File.Exists(Application.persistentDataPath + "/ArrowData.json"))
        {
            string filePath = Application.persistentDataPath + "/ArrowData.json";
            // Read the json from the file into a string
            StreamReader reader = new StreamReader(filePath);
            string dataAsJson = reader.ReadToEnd();
            reader.Close();
            // Pass the json to JsonUtility, and tell it to create an ArrowDataList object from it
            ArrowDataList adl = JsonUtility.FromJson<ArrowDataList>(dataAsJson);
            return adl.list;
        }
        else
        {
            string dataAsJson = Resources.Load<TextAsset>("Json/ArrowData").text;
            // StreamWriter creates the file, and the same text is then parsed, so the first call
            // returns what later calls will read.
            StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/ArrowData.json");
            writer.Write(dataAsJson);
            writer.Close();

            ArrowDataList adl = JsonUtility.FromJson<ArrowDataList>(dataAsJson);
            return adl.list;


        }
    }
    /// <summary>
    /// Replaces the whole file with the serialized list, and ReadPersistent returns this data
    /// afterwards.
    /// </summary>
    public static void SaveToPersistent(List<ArrowData> l)
    {
        ArrowDataList adl = new ArrowDataList(l);
        string dataAsJson = JsonUtility.ToJson(adl);
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/ArrowData.json");
        writer.Write(dataAsJson);
        writer.Close();
    }
}

/// <summary>
/// One spawn step in normal mode. MonsterSpawner keeps the rows whose level equals
/// GameData.nowLevel and spawns the Monster with id equal to monster at spawners[column - 1], since
/// column is 1-based. It then waits duration seconds before the next row.
/// </summary>
[System.Serializable]
public class LevelData
{
    public int id;
    public int level;
    public int column;
    public int monster;
    public float duration;
    public LevelData(int id, int level, int column, int monster, float duration)
    {
        this.id = id;
        this.level = level;
        this.column = column;
        this.monster = monster;
        this.duration = duration;
    }
}

[System.Serializable]
public class LevelDataList
{
    /// <summary>
    /// Row order in the JSON is the spawn order within a level.
    /// </summary>
    public List<LevelData> list;
    public LevelDataList(List<LevelData> l)
    {
        list = l;
    }
    public static List<LevelData> Read()
    {
        LevelDataList ld = JsonUtility.FromJson<LevelDataList>(Resources.Load<TextAsset>("Json/LevelData").text);
        return ld.list;
    }
    /// <summary>
    /// Uses the same copy-on-first-use scheme as ArrowDataList, with LevelData.json.
    /// </summary>
    public static List<LevelData> ReadPersistent()
    {
        if (File.Exists(Application.persistentDataPath + "/LevelData.json"))
        {
            string filePath = Application.persistentDataPath + "/LevelData.json";
            // Read the json from the file into a string
            StreamReader reader = new StreamReader(filePath);
            string dataAsJson = reader.ReadToEnd();
            reader.Close();
            // Pass the json to JsonUtility, and tell it to create a LevelDataList object from it
            LevelDataList ld = JsonUtility.FromJson<LevelDataList>(dataAsJson);
            return ld.list;
        }
        else
        {
            string dataAsJson = Resources.Load<TextAsset>("Json/LevelData").text;
            StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/LevelData.json");
            writer.Write(dataAsJson);
            writer.Close();

            LevelDataList ld = JsonUtility.FromJson<LevelDataList>(dataAsJson);
            return ld.list;


        }
    }
    public static void SaveToPersistent(List<LevelData> l)
    {
        LevelDataList ld = new LevelDataList(l);
        string dataAsJson = JsonUtility.ToJson(ld);
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/LevelData.json");
        writer.Write(dataAsJson);
        writer.Close();
    }
}

/// <summary>
/// Stats copied onto MonsterController at spawn. name is the Resources prefab name, hp becomes
/// maxHP, attackwall is the damage dealt to a wall on contact and coin is the reward on death.
/// Endless mode draws ids 0 to 6, so those ids need entries.
/// </summary>
[System.Serializable]
public class Monster
{
    public int id;
    public string name;
    public int hp;
    public float speed;
    public int attackwall;
    public int coin;
    public Monster(int id, string name, int hp, float speed, int attackwall, int coin)
    {
        this.id = id;
        this.name = name;
        this.hp = hp;
        this.speed = speed;
        this.attackwall = attackwall;
        this.coin = coin;
    }
}

[System.Serializable]
public class MonsterList
{
    public List<Monster> list;
    public MonsterList(List<Monster> l)
    {
        list = l;
    }
    public static List<Monster> Read()
    {
        MonsterList ml = JsonUtility.FromJson<MonsterList>(Resources.Load<TextAsset>("Json/Monster").text);
        return ml.list;
    }
    public static List<Monster> ReadPersistent()
    {
        if (File.Exists(Application.persistentDataPath + "/Monster.json"))
        {
            string filePath = Application.persistentDataPath + "/Monster.json";
            // Read the json from the file into a string
            StreamReader reader = new StreamReader(filePath);
            string dataAsJson = reader.ReadToEnd();
            reader.Close();
            // Pass the json to JsonUtility, and tell it to create a MonsterList object from it
            MonsterList ml = JsonUtility.FromJson<MonsterList>(dataAsJson);
            return ml.list;
        }
        else
        {
            string dataAsJson = Resources.Load<TextAsset>("Json/Monster").text;
            StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/Monster.json");
            writer.Write(dataAsJson);
            writer.Close();

            MonsterList ml = JsonUtility.FromJson<MonsterList>(dataAsJson);
            return ml.list;


        }
    }
    public static void SaveToPersistent(List<Monster> l)
    {
        MonsterList ml = new MonsterList(l);
        string dataAsJson = JsonUtility.ToJson(ml);
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/Monster.json");
        writer.Write(dataAsJson);
        writer.Close();
    }
}

/// <summary>
/// Wall table row, loaded and saved through WallList the same way as the other tables.
/// </summary>
[System.Serializable]
public class Wall
{
    public int id;
    public string name;
    public int hp;
    public int coin;
    public Wall(int id, string name, int hp, int coin)
    {
        this.id = id;
        this.name = name;
        this.hp = hp;
        this.coin = coin;
    }
}

[System.Serializable]
public class WallList
{
    public List<Wall> list;
    public WallList(List<Wall> l)
    {
        list = l;
    }
    public static List<Wall> Read()
    {
        WallList wl = JsonUtility.FromJson<WallList>(Resources.Load<TextAsset>("Json/Wall").text);
        return wl.list;
    }
    public static List<Wall> ReadPersistent()
    {
        if (File.Exists(Application.persistentDataPath + "/Wall.json"))
        {
            string filePath = Application.persistentDataPath + "/Wall.json";
            // Read the json from the file into a string
            StreamReader reader = new StreamReader(filePath);
            string dataAsJson = reader.ReadToEnd();
            reader.Close();
            // Pass the json to JsonUtility, and tell it to create a WallList object from it
            WallList wl = JsonUtility.FromJson<WallList>(dataAsJson);
            return wl.list;
        }
        else
        {
            string dataAsJson = Resources.Load<TextAsset>("Json/Wall").text;
            StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/Wall.json");
            writer.Write(dataAsJson);
            writer.Close();

            WallList wl = JsonUtility.FromJson<WallList>(dataAsJson);
            return wl.list;


        }
    }
    public static void SaveToPersistent(List<Wall> l)
    {
        WallList wl = new WallList(l);
        string dataAsJson = JsonUtility.ToJson(wl);
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/Wall.json");
        writer.Write(dataAsJson);
        writer.Close();
    }
}
