using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{

    public void StartGame()
    {
        GameData.nowLevel = 1;
        SceneManager.LoadScene("game");
    }
    public void StartGame(int level)
    {
        GameData.nowLevel = level;
        SceneManager.LoadScene("game");
    }
}
