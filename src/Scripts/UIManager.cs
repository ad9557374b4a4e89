/*
 * Menu actions that store level and mode in GameData, then load the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{

    public void StartGame()
    {
        GameData.nowLevel = 1;
        GameData.normalGameMode = true;
        SceneManager.LoadScene("game");
    }
    public void StartGame(int level)
    {
        GameData.nowLevel = level;
        GameData.normalGameMode = true;
        SceneManager.LoadScene("game");
    }
    /// <summary>
    /// Endless mode leaves nowLevel at whatever it last held.
    /// </summary>
    public void StartEndlessGame()
    {
        GameData.normalGameMode = false;
        SceneManager.LoadScene("game");
    }
}
