/*
 * When the game-end panel is enabled, shows the revive option only for a positive score and raises
 * gameEndPanelVisible, which AdMob handles, on every third game end.
 */
using UnityEngine;

public class GameEndController : MonoBehaviour
{

    public delegate void GameEndPanelVisible();
    public static event GameEndPanelVisible gameEndPanelVisible;

    public GameObject reviveGameObject;

    public UnityEngine.UI.Text currentScoreText;
    void OnEnable()
    {
        
        Debug.Log("Game Ended");

        reviveGameObject.SetActive(true);

        int score = int.Parse(currentScoreText.text);
                if (score <= 0)
        {

            reviveGameObject.SetActive(false);
        }

        Constant.AdShowTime++;

        // AdShowTime runs 1, 2, 3 and then resets to 0, so the event fires on game ends 1, 4, 7
        // and so on.
        if (Constant.AdShowTime == 1)
        {
            if (gameEndPanelVisible != null)
            {
                gameEndPanelVisible();
            }
            print("Enter Ads");
        }
        if(Constant.AdShowTime >= 3)
        {
            Constant.AdShowTime = 0;
        }
    }
    public void Update()
    {

        
    }
    
}
