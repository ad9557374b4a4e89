/*
 * Tracks a wall's HP and health bar, takes damage from monsters and lets the player upgrade it by
 * clicking when coins suffice. Upgrade passes the damage taken so far to WallSpawner.UpgradeWall,
 * and 更新数据 subtracts such a loss from the new maxHP.
 */
using UnityEngine;
using UnityEngine.UI;
public class WallController : MonoBehaviour
{
    [HideInInspector]
    public int maxHP;
    public GameObject dieFX;
    public Image HPbar;
    [HideInInspector]
    public int id;
    [HideInInspector]
    public int column;


    [HideInInspector]
    public int upgradeCoin;
    GameObject selectBox;
    Text coinText;
    int nowHP;
    GameObject coinGo;
    private void OnMouseDown()
    {
        // Clicks do nothing during game over or pause.
        if (GameManager.Instance.gameOver || GameManager.Instance.gamePause)
        {
            return;
        }
        Upgrade();

    }
    private void Update()
    {
        if (AllowUpgrade())
        {
            if (!coinGo.activeInHierarchy)
            {
                coinGo.SetActive(true);
            }
        }
        else
        {
            if (coinGo.activeInHierarchy)
            {
                coinGo.SetActive(false);
            }
        }
    }

    void Awake()
    {
        coinText = transform.Find("Canvas/Coin/coinText").GetComponent<Text>();
        coinGo = transform.Find("Canvas/Coin").gameObject;
    }

    /// <summary>
    /// For example, maxHP 200 and minusHP 50 give 150 HP and a bar at 0.75.
    /// </summary>
    public void 更新数据(int minusHP)
    {
        nowHP = maxHP - minusHP;
        coinText.text = upgradeCoin.ToString();
        HPbar.fillAmount = (float)nowHP / maxHP;

    }
    /// <summary>
    /// At 0 HP the wall is destroyed with its effect; otherwise only the bar updates.
    /// </summary>
    public void Attacked(int damage)
    {
        
        nowHP -= damage;
        if (nowHP <= 0)
        {
            nowHP = 0;
            Destroy(gameObject);
            AudioManager.Instance.MonsterDead();
            Instantiate(dieFX, transform.position, Quaternion.identity);
        }
        else
        {
            HPbar.fillAmount = (float)nowHP / maxHP;
        }
    }

    /// <summary>
    /// Uses the same price check as AllowUpgrade, where a price of 0 means the wall can't be
    /// upgraded.
    /// </summary>
    public void Upgrade()
    {
        int nowCoin = GameManager.Instance.nowCoin;
        if (upgradeCoin == 0 || nowCoin < upgradeCoin)
        {
            return;
        }

        WallSpawner.Instance.UpgradeWall(this, maxHP - nowHP);
        GameManager.Instance.DeSelectAllBox();

    }

    public bool AllowUpgrade()
    {
        int nowCoin = GameManager.Instance.nowCoin;
        if (upgradeCoin == 0 || nowCoin < upgradeCoin)
        {
            return false;
        }
        return true;
    }

}
