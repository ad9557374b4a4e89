/*
 * Builds one wall at each spawner point from the first wall data entry when play starts. On
 * upgrade, it charges the wall's upgrade coins, destroys the wall and builds the entry whose id is
 * one higher in the same column. Each wall is parented to its spawner and remembers its column, so
 * the replacement lands in the same place.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallSpawner : MonoBehaviour
{
    public static WallSpawner Instance;

    public Transform[] spawners;
    List<Wall> wallDataList;

    void Awake()
    {
        Instance = this;
        wallDataList = WallList.Read();
    }

    void Start()
    {
        for (int col = 0; col < spawners.Length; col++)
        {
            CreateWall(wallDataList[0], col, 0);
        }
    }

    void CreateWall(Wall wData, int col, int minusHP)
    {
        GameObject wall = Instantiate(Resources.Load<GameObject>(wData.name), spawners[col].position,
            spawners[col].rotation);
        wall.transform.SetParent(spawners[col]);
        WallController wc = wall.GetComponent<WallController>();
        wc.id = wData.id;
        wc.column = col;
        wc.maxHP = wData.hp;
        wc.upgradeCoin = wData.coin;
        wc.更新数据(minusHP);
    }

    public void UpgradeWall(WallController wc, int minusHP)
    {
        GameManager.Instance.AddCoin(-wc.upgradeCoin);
        Destroy(wc.gameObject);
        // The next level is found by id, so the wall data must hold an entry with id one above the
        // current wall's.
        CreateWall(wallDataList.Find(x => x.id == wc.id + 1), wc.column, minusHP);
    }
}
