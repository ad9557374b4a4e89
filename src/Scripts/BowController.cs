/*
 * Aims and fires arrows at the monster the player picked, and lets the player spend coins to move
 * to the next arrow level. Awake caches the coin label and the arrow table. Start launches the
 * firing loop, which waits until attackTarget is set (MonsterController sets it on click). Each
 * shot then reads the ArrowData for GameManager.Instance.nowArrowID to choose the sprites, damage,
 * speed, interval and next upgrade price. The firing loop and Upgrade both write upgradeCoin, and
 * Update compares it with the player's coins every frame to show or hide the price badge. On level
 * 1 in normal mode, a second coroutine points a hint at the lowest monster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BowController : MonoBehaviour
{
    public static BowController Instance;
    public float arrowSpeed = 20;
    public float arrowShootDuration = 1;
    /// <summary>
    /// Y bound for the tutorial hint search: only monsters below this height count as candidates.
    /// </summary>
    float 开始攻击坐标y = 5;
    Transform arrowPosition;
    public SpriteRenderer bowChord;
    public GameObject drugArrow;
    public GameObject iceArrow;
    public Sprite bowOpen;
    public Sprite bowClose;
    [HideInInspector]
    public GameObject attackTarget;
    /// <summary>
    /// Read once in Awake from the bundled JSON and looked up by id, so every nowArrowID in use
    /// needs a matching entry.
    /// </summary>
    List<ArrowData> arrowDatas;
    /// <summary>
    /// Price of the next upgrade. It stays 0 until the first shot or an Upgrade sets it, and 0
    /// makes AllowUpgrade refuse.
    /// </summary>
    private int upgradeCoin = 0;
    Text coinText;
    GameObject coinGo;
    private void Update()
    {
        // Toggles only when the state changes, so the badge is visible exactly while the upgrade
        // is affordable.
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
    private void Awake()
    {
        Instance = this;
        // The coin label and badge are looked up under the parent's Canvas, so this object must
        // sit beside that Canvas.
        coinText = transform.parent.Find("Canvas/Coin/coinText").GetComponent<Text>();
        arrowPosition = transform.Find("arrowPosition");
        arrowDatas = ArrowDataList.Read();
        coinGo = transform.parent.Find("Canvas/Coin").gameObject;
        

        

    }

    private void Start()
    {
        // Coroutines are started by name, so renaming either method must be matched in these
        // strings.
        StartCoroutine("shootArrow");
        if(GameData.nowLevel==1 && GameData.normalGameMode)
        {
            StartCoroutine("教程提示指向最近目标");
        }
    }

    /// <summary>
    /// Each shot is one cycle: draw, wait 0.1 s, fire, wait 0.1 s, then wait arrowShootDuration -
    /// 0.2 s. Shots are therefore arrowShootDuration apart; for example, a duration of 1 gives 0.1
    /// + 0.1 + 0.8 = 1 s.
    /// </summary>
    IEnumerator shootArrow()
    {
        while (true)
        {
            // With no target, the loop polls every 0.1 s instead of running every frame.
            if (attackTarget == null)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                Vector3 targetPos = attackTarget.transform.position;
                if (targetPos.x == 0)
                {
                    targetPos.x = 0.0001f;
                }
                // LookAt points the forward axis at the target. The -90 degree Y turn then brings
                // the local right axis onto that direction, and the arrow's velocity follows the
                // right axis.
                transform.LookAt(targetPos);
                transform.Rotate(0, -90, 0);
                openBow();
                yield return new WaitForSeconds(0.1f);

                // Create the arrow from the prefab.
                ArrowData ad = arrowDatas.Find(x => x.id == GameManager.Instance.nowArrowID);
                GameObject go = Resources.Load<GameObject>("arrow1");
                // The sprite and damage are written onto the loaded prefab before Instantiate, so
                // the new arrow copies them. The bow sprite uses the same name with "arrow"
                // replaced by "bow".
                go.transform.Find("sprite").GetComponent<SpriteRenderer>().sprite
                    = Resources.Load<Sprite>("ArrowSprites/" + ad.name);
                GetComponent<SpriteRenderer>().sprite
                    = Resources.Load<Sprite>("ArrowSprites/" + ad.name.Replace("arrow", "bow"));
                go.GetComponent<ArrowController>().arrowAttack = ad.attack;




                // Stats are reapplied on every shot, so a changed nowArrowID takes effect on the
                // next cycle.
                arrowSpeed = ad.speed;
                arrowShootDuration = ad.duration;
                upgradeCoin = ad.coin;
                coinText.text = upgradeCoin.ToString();
                GameObject ar = Instantiate(go, arrowPosition.position, arrowPosition.rotation);

                // Add velocity to the arrow.
                ar.GetComponent<Rigidbody2D>().velocity = ar.transform.right * arrowSpeed;
                AudioManager.Instance.Shoot();
                yield return new WaitForSeconds(0.1f);
                closeBow();
                yield return new WaitForSeconds(arrowShootDuration - 0.2f);
            }
        }
    }

    //如果是第一关，就指向最近的目标
    IEnumerator 教程提示指向最近目标()
    {
        yield return new WaitForSeconds(3f);
        while (true)
        {
            // Hints appear only while nothing is targeted and no SelectBox-tagged object exists.
            // While that holds, a fingerHint is added every 0.2 s.
            if(Instance.attackTarget==null && GameObject.FindGameObjectsWithTag("SelectBox").Length == 0)
            {
                GameObject target = 最近目标Monster();
                if (target != null)
                {
                    Instantiate(Resources.Load<GameObject>("fingerHint"), target.transform);

                }
            }
            yield return new WaitForSeconds(0.2f);
        }
        
    }
    /// <summary>
    /// Scans MonsterSpawner's child monsters and returns the one with the smallest y below 开始攻击坐标y,
    /// or null if none is below it. For example, monsters at y 7, 3 and 4 give the one at 3.
    /// </summary>
    GameObject 最近目标Monster()
    {
        MonsterController[] allMonster = MonsterSpawner.Instance.GetComponentsInChildren<MonsterController>();
        float attackBoundaryY = 开始攻击坐标y;
        GameObject returnGO = null;
        for (int i = 0; i < allMonster.Length; i++)
        {
            if (allMonster[i].transform.position.y < attackBoundaryY)
            {
                attackBoundaryY = allMonster[i].transform.position.y;
                returnGO = allMonster[i].gameObject;

            }
        }
        return returnGO;
    }

    /// <summary>
    /// Spends the price, advances nowArrowID and applies the next ArrowData at once. That entry
    /// must exist because ad is dereferenced, and its coin becomes the following price.
    /// </summary>
    public void Upgrade()
    {
        if (AllowUpgrade())
        {
            GameManager.Instance.AddCoin(-upgradeCoin);
            GameManager.Instance.nowArrowID++;

            GameManager.Instance.DeSelectAllBox();
            ArrowData ad = arrowDatas.Find(x => x.id == GameManager.Instance.nowArrowID);
            GetComponent<SpriteRenderer>().sprite
                    = Resources.Load<Sprite>("ArrowSprites/" + ad.name.Replace("arrow", "bow"));
            arrowSpeed = ad.speed;
            arrowShootDuration = ad.duration;
            upgradeCoin = ad.coin;
            coinText.text = upgradeCoin.ToString();

        }
    }
    
    void closeBow()
    {
        bowChord.sprite = bowClose;
    }

    void openBow()
    {
        bowChord.sprite = bowOpen;
    }
    public void Select ()
    {
        GameManager.Instance.DeSelectAllBox();
        
    }
    /// <summary>
    /// True only for a nonzero price the player can pay; for example, 30 coins against a price of
    /// 25 returns true.
    /// </summary>
    public bool AllowUpgrade()
    {
        int nowCoin = GameManager.Instance.nowCoin;
        if (upgradeCoin == 0 || nowCoin < upgradeCoin)
        {
            return false;
        }
        return true;
    }
    
    private void OnMouseDown()
    {
        Upgrade();

    }
}
