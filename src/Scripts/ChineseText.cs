/*
 * On start, when the system language is any Chinese variant, swaps in a Chinese string or sprite
 * on the first TextMesh, Text or Image found on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChineseText : MonoBehaviour
{
    public Sprite Chineseimg;
    public string ChineseString = string.Empty;
    void Start()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            // Only one component is changed, checked in this order; an object with none of them
            // keeps its content.
            if (this.gameObject.GetComponent<TextMesh>() != null)
            {
                GetComponent<TextMesh>().text = ChineseString;
            }
            else if (gameObject.GetComponent<Text>() != null)
            {
                gameObject.GetComponent<Text>().text = ChineseString;
            }
            else if (gameObject.GetComponent<Image>() != null)
            {
                gameObject.GetComponent<Image>().sprite = Chineseimg;
            }
        }
    }
}
