using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayUI : MonoBehaviour
{
    public Text TimerText;
    public GameObject LevelCompletePanel;
    /// <summary>
    /// The levels' roots, by level index; only the chosen one is set active.
    /// </summary>
    public GameObject[] Levels;
    int seconds;

    void Start()
    {
        Levels[GameManager.Instance.GetWhichLevel()].SetActive(true);
        // Started by name, so that BusStop can stop it by name.
        StartCoroutine("Timer");
    }

    IEnumerator Timer()
    {
        while (true)
        {
            TimerText.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
            yield return new WaitForSeconds(1f);
            seconds++;
        }
    }

    /// <summary>
    /// Shows the level-complete panel and unlocks the next level, where LevelManager holds one.
    /// </summary>
    public void LevelComplete()
    {
        LevelCompletePanel.SetActive(true);
        int next = GameManager.Instance.GetWhichLevel() + 1;
        if (next < 10)
        {
            GameManager.Instance.UnlockLevel(next, true);
        }
    }

    /// <summary>
    /// Back to the main menu; with playNext true it opens at the level selection.
    /// </summary>
    public void BackToMenu(bool playNext)
    {
        GameManager.PlayNextMatch = playNext;
        Application.LoadLevel("MainMenu");
    }
}
