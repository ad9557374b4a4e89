/*
 * Runs a cooldown overlay. When enabled, it disables the parent Button and lowers the image fill
 * from 1 by 1/(等待时间 × 10) every 0.1 s. At 0 it hides itself and re-enables the button; with 20,
 * that is 200 steps over 20 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SkillShadow : MonoBehaviour
{
    float 等待时间 = 20;
    Image shadow;
    
    void Awake()
    {
        shadow = GetComponent<Image>();
    }
    private void OnEnable()
    {

        transform.parent.GetComponent<Button>().enabled = false;

        shadow.fillAmount = 1;        
            StartCoroutine("minusAmount");
    }


    IEnumerator minusAmount()
    {
        while (true)
        {
            shadow.fillAmount -= 1.0f / 等待时间 / 10;
            if (shadow.fillAmount <= 0)
            {
                gameObject.SetActive(false);
                transform.parent.GetComponent<Button>().enabled = true;
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
