/*
 * Two paid skills: each clears box selection, then, with at least 100 coins, spends them, shows
 * its shadow object and applies its effect to every MonsterController found under this object.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    public GameObject 冰冻shadow;
    public GameObject 毒shadow;
    public void 全屏冰冻()
    {
        GameManager.Instance.DeSelectAllBox();
        // Selection is cleared even when the skill is refused; with 99 coins nothing else happens.
        if (GameManager.Instance.nowCoin < 100)
        {
            return;
        }
        GameManager.Instance.AddCoin(-100);
        冰冻shadow.SetActive(true);
        
        // Only active monsters beneath this transform are found.
        MonsterController[] allMC = transform.GetComponentsInChildren<MonsterController>();
        for (int i = 0; i < allMC.Length; i++)
        {
            allMC[i].中冰();
        }
    }
    public void 全屏毒()
    {

        GameManager.Instance.DeSelectAllBox();
        if (GameManager.Instance.nowCoin < 100)
        {
            return;
        }
        GameManager.Instance.AddCoin(-100);
        毒shadow.SetActive(true);
        MonsterController[] allMC = transform.GetComponentsInChildren<MonsterController>();
        for (int i = 0; i < allMC.Length; i++)
        {
            allMC[i].中毒();
        }
    }
}
