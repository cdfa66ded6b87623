/*
 * Holds the game's panels and text labels behind a static instance set in Awake, so other scripts'
 * Start methods can already use it. Its methods toggle panels and write numbers. endGame and
 * restartGame both show the start panel, but only restartGame also hides the end panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour
{
    public GameObject startPanel, gamePanel, endPanel;
    public TextMeshProUGUI bestText, scoreText,bulletText,goldText;

    public static UIHandler instance;

    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void startGame()
    {
        startPanel.SetActive(false);
        gamePanel.SetActive(true);
    }
    public void endGame()
    {
        startPanel.SetActive(true);
        gamePanel.SetActive(false);
    }
    public void restartGame()
    {
        startPanel.SetActive(true);
        gamePanel.SetActive(false);
        endPanel.SetActive(false);
    }
    public void setBest(int b)
    {
        // No space is added, so 42 shows as "BEST SCORE:42".
        bestText.SetText("BEST SCORE:"+b);
    }
    public void setScore(int s)
    {
        scoreText.SetText(s.ToString());
    }
    public void setBullet(int b)
    {
        bulletText.SetText(b.ToString());
    }
    public void setGold(int g)
    {
        goldText.SetText(g.ToString());
    }
}
