/*
 * Checks that the persistent copies of the data tables are created on the first persistent read
 * and that a saved change reads back. XDG_DATA_HOME is pointed at a fresh temporary folder so that
 * Application.persistentDataPath, and the copied JSON, land inside it. The folder is deleted at
 * the end.
 */
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void PersistentTablesAreCopiedOnFirstReadThenReadBackAsSaved()
    {
        string home = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        Assert.Equal(ArrowDataList.Read().Count, ArrowDataList.ReadPersistent().Count);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ArrowData.json")));
        Assert.StartsWith(home, Application.persistentDataPath);
        List<ArrowData> arrows = ArrowDataList.ReadPersistent();
        arrows[0].attack = 999;
        ArrowDataList.SaveToPersistent(arrows);
        Assert.Equal(999, ArrowDataList.ReadPersistent()[0].attack);
        Assert.Equal(LevelDataList.Read().Count, LevelDataList.ReadPersistent().Count);
        Assert.Equal(MonsterList.Read()[6].name, MonsterList.ReadPersistent()[6].name);
        Assert.Equal(WallList.Read()[2].coin, WallList.ReadPersistent()[2].coin);
        Directory.Delete(home, true);
    }
}
