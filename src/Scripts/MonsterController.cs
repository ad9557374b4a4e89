/*
 * Drives one monster as it walks down the screen at nowSpeed each frame, cycles its sprites and
 * takes arrow, ice and poison damage. MonsterSpawner sets speed, maxHP, attackWall and coin, then
 * calls 更新数据 to copy them into nowSpeed and nowHP. Without that call, the monster stands still at
 * 0 HP. Ice and poison run on Invoke timers, and each new hit cancels and restarts its timer.
 * Death pays coin to GameManager, and clicking the monster makes it the bow's target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MonsterController : MonoBehaviour
{
    public int maxHP = 100;
    public GameObject dieFX;
    public Image HPBar;
    private int nowHP;

    #region 动画部分
    public Sprite[] runAnim;//平常的动画（攻击和走路）
    public Sprite[] hurtAnim;//受伤动画
    SpriteRenderer sr;//平常的动画在这里面显示
    SpriteRenderer hurtsr;//受伤动画在这里面显示
    bool hurt;//是否处于受伤状态
    int runAnimIndex;//当前动画图片的序号
    #endregion

    #region 中毒相关
    bool 是否中毒;
    float 中毒时间 = 2;
    int 毒素攻击力 = 20;
    #endregion

    #region 中冰相关
    bool 是否中冰;
    float 中冰时间 = 2;
    #endregion

    #region 速度相关
    public float speed = 5;
    private float nowSpeed;
    #endregion
    public int coin = 1;
    public int attackWall = 50;
    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        hurtsr = transform.Find("hurt").GetComponent<SpriteRenderer>();
    }

    public void 更新数据()
    {
        是否中毒 = false;
        是否中冰 = false;
        nowSpeed = speed;
        nowHP = maxHP;
    }

    /// <summary>
    /// Ice takes precedence over poison: when both flags are set, only the freeze applies before
    /// the hit damage.
    /// </summary>
    internal void Attacked(int arrowAttack, bool ice, bool drug)
    {
        if (ice)
        {
            中冰();
        }
        else if (drug)
        {
            中毒();
        }
        Attacked(arrowAttack);
    }

    /// <summary>
    /// Frames hold still while iced and otherwise advance every 0.25 s. The index wraps per array,
    /// so with 4 run and 2 hurt sprites, index 5 shows run frame 1 and hurt frame 1.
    /// </summary>
    IEnumerator Start()
    {
        HPBar.fillAmount = 1;
        runAnimIndex = 0;
        while (true)
        {
            if (是否中冰)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                if (hurt)
                {
                    hurtsr.gameObject.SetActive(true);
                    hurtsr.sprite = hurtAnim[runAnimIndex % hurtAnim.Length];
                }
                else
                {
                    hurtsr.gameObject.SetActive(false);
                }
                sr.sprite = runAnim[runAnimIndex % runAnim.Length];
                runAnimIndex++;
                 yield return new WaitForSeconds(0.25f);
            }                  
        }
    }
    void Update()
    {
        transform.Translate(new Vector2(0, -nowSpeed*Time.deltaTime));
    }

    public void Attacked(int damage)
    {
        nowHP -= damage;
        if(nowHP <= 0)
        {
            Die();
        }
        else
        {
            Hurt();
        }
    }
    /// <summary>
    /// Restarting the 2 s timer keeps the hurt overlay on until 2 s after the last hit. The bar
    /// shows the HP fraction; for example, 60 of 100 gives 0.6.
    /// </summary>
    void Hurt()
    {
        hurt = true;
        CancelInvoke("hurtRelease");
        Invoke("hurtRelease", 2);
        HPBar.fillAmount = (float)nowHP / maxHP;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the position and reward calls below still
    /// run.
    /// </summary>
    void Die()
    {
        nowHP = 0;
        Destroy(gameObject);
        AudioManager.Instance.MonsterDead();
        Instantiate(dieFX, transform.position, Quaternion.identity);
        GameManager.Instance.AddCoin(coin);
        GameManager.Instance.AddDie();
    }
    public void 中冰()
    {
        GameObject ice = Resources.Load<GameObject>("ice");
        // The ice effect is added only on the first freeze, so 解冰 finds a single child named
        // "ice(Clone)". Later hits only extend the 2 s timer.
        if (!是否中冰) Instantiate(ice, transform.position, transform.rotation).transform.SetParent(transform);
        是否中冰 = true;
        nowSpeed = 0;
        CancelInvoke("解冰");
        Invoke("解冰", 中冰时间);
    }

    void 解冰()
    {
        是否中冰 = false;
        Destroy(transform.Find("ice(Clone)").gameObject);
        nowSpeed = speed;
    }

    public void 中毒()
    {
        GetComponent<SpriteRenderer>().color = new Color(0, 255, 55);
        是否中毒 = true;
        CancelInvoke("解毒");
        Invoke("解毒", 中毒时间);
        // Takes 毒素攻击力 HP every 0.5 s, starting 0.5 s in, until 解毒 runs 2 s after the latest
        // poisoning. These ticks skip Hurt, so the hurt overlay doesn't show.
        CancelInvoke("毒素攻击");
        InvokeRepeating("毒素攻击", 0.5f, 0.5f);
    }
    void 毒素攻击()
    {
        nowHP -= 毒素攻击力;
        HPBar.fillAmount = (float)nowHP / maxHP;
        if (nowHP <= 0)
        {
            Die();

        }
    }
    void 解毒()
    {
        GetComponent<SpriteRenderer>().color = new Color(255, 255, 255);
        是否中毒 = false;
        CancelInvoke("毒素攻击");
    }

    void hurtRelease()
    {
        hurt = false;
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Wall"))
        {
            Die();
            collision.transform.GetComponent<WallController>().Attacked(attackWall);
          

        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Fail"))
        {
            GameManager.Instance.GameOver();
        }
    }
    private void OnMouseDown()
    {
        GameManager.Instance.DeSelectAllBox();
        // Old Aim markers are cleared so only one exists, and the new one is parented to the
        // monster so it moves with it.
        GameObject[] allaim = GameObject.FindGameObjectsWithTag("Aim");
        for (int i = 0; i < allaim.Length; i++)
        {
            Destroy(allaim[i]);
        }
        GameObject aim = Resources.Load<GameObject>("aim");
        BowController.Instance.attackTarget = gameObject;
        Instantiate(aim, transform.position, transform.rotation).transform.SetParent(transform);

    }


}
