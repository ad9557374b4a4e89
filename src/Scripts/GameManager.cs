/*
 * Keeps the game-wide state that other scripts reach through the static Instance: coins, deaths,
 * the chosen arrow id and the over and pause flags. Awake loads the level list and takes the first
 * arrow entry's id, so other scripts should read these only after it runs. Ending the game sets
 * gameOver and shows the win or fail panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public int nowCoin = 0;
    public int nowDie = 0;
    [HideInInspector]
    public int nowArrowID;
    [HideInInspector]
    public bool gameOver;
    [HideInInspector]
    public bool gamePause;
    public GameObject winPanel;
    public GameObject failPanel;
    public List<LevelData> AllLevelDataList;

    void Awake()
    {
        Instance = this;
        AllLevelDataList = LevelDataList.Read();
        nowArrowID = ArrowDataList.Read()[0].id;
    }

    public void AddCoin(int coin)
    {
        // Spending passes a negative amount, as WallSpawner.UpgradeWall does with the upgrade
        // cost.
        nowCoin += coin;
    }

    public void AddDie()
    {
        nowDie++;
    }

    public void DeSelectAllBox()
    {
        // Clears any selection by destroying each object found with the SelectBox tag.
        GameObject[] allBox = GameObject.FindGameObjectsWithTag("SelectBox");
        for (int i = 0; i < allBox.Length; i++)
        {
            Destroy(allBox[i]);
        }
    }

    public void GameOver()
    {
        gameOver = true;
        failPanel.SetActive(true);
    }

    public void GameWin()
    {
        gameOver = true;
        winPanel.SetActive(true);
    }
}
