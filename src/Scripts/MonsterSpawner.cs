/*
 * Spawns the monsters for a level and declares the win. In normal mode, Start walks the current
 * level's LevelData rows in order, one monster per row. In endless mode, it spawns a wave of five
 * random monsters, one per spawner, every 6 to 10 s without end. Each monster gets its stats from
 * the Monster table before 更新数据 runs and is parented to its spawner. Update calls GameWin once
 * spawning is over and no MonsterController remains under this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MonsterSpawner : MonoBehaviour
{
    public static MonsterSpawner Instance;
    
    public Transform[] spawners;
    List<LevelData> levelDataList;
    List<Monster> monsterDataList;
    bool spawnOver;
    void Awake()
    {
        Instance = this;
        spawnOver = false;
        if (GameData.normalGameMode)
        {
             // Holds rows for GameData.nowLevel only. It is left null in endless mode, where Start
             // doesn't read it.
             levelDataList = GameManager.Instance.AllLevelDataList.FindAll(x => x.level == GameData.nowLevel);
        }
        monsterDataList = MonsterList.Read();

        

    }
    IEnumerator Start()
    {
        if (GameData.normalGameMode)
        {
            

            for (int i = 0; i < levelDataList.Count; i++)
            {
                Monster mData = monsterDataList.Find(x => x.id == levelDataList[i].monster);
                string monsterName = mData.name;
                // column is 1-based; for example, column 3 spawns at spawners[2].
                int col = levelDataList[i].column-1;
                GameObject monster = Instantiate(Resources.Load<GameObject>(monsterName), spawners[col].position,
                    spawners[col].rotation);
                MonsterController mc = monster.GetComponent<MonsterController>();
                // Stats must be set before 更新数据, which copies speed and maxHP into the live
                // values.
                mc.speed = mData.speed;
                mc.attackWall = mData.attackwall;
                mc.coin = mData.coin;
                mc.maxHP = mData.hp;
                mc.更新数据();
                monster.transform.SetParent(spawners[col]);
          

                yield return new WaitForSeconds(levelDataList[i].duration);
            }
            spawnOver = true;
        }
        else
        {
            for (int i = 0; i < int.MaxValue; i++)
            {
                for (int createCol = 0; createCol < 5; createCol++)
                {

                    // The pool grows with the wave index i because Random.Range's int maximum is
                    // exclusive. Waves 0-3 draw ids 0-3, waves 4-7 draw 0-4, waves 8-11 draw 0-5,
                    // and wave 12 onward draws 0-6.
                    int maxMonsterId = 4;
                    if (i > 3)
                    {
                        maxMonsterId = 5;
                    }
                    if (i > 7)
                    {
                        maxMonsterId = 6;
                    }
                    if (i > 11)
                    {
                        maxMonsterId = 7;
                    }
                    int randomid = Random.Range(0, maxMonsterId);
                    Monster mData = monsterDataList.Find(x => x.id == randomid);
                    string monsterName = mData.name;
                    GameObject monster = Instantiate(Resources.Load<GameObject>(monsterName), spawners[createCol].position,
                        spawners[createCol].rotation);
                    MonsterController mc = monster.GetComponent<MonsterController>();
                    mc.speed = mData.speed;
                    mc.attackWall = mData.attackwall;
                    mc.coin = mData.coin;
                    mc.maxHP = mData.hp;
                    mc.更新数据();
                    monster.transform.SetParent(spawners[createCol]);
                }


                yield return new WaitForSeconds(Random.Range(6f, 10f));
            }
            spawnOver = true;
        }
    }
    void Update()
    {      
        if (GameManager.Instance.gameOver)
        {
            return;
        }
        if (spawnOver)
        {
            // Searches only this object's hierarchy, so the spawners must be its descendants for a
            // cleared field to count as a win. The gameOver guard above keeps a loss from turning
            // into a win.
            if (GetComponentInChildren<MonsterController>() == null)
            {
                GameManager.Instance.GameWin();
            }
        }
    }
}
