/*
 * Counts game events reported by PlayerController and AdMob, keeps running totals in PlayerPrefs,
 * and raises eventOnFirstMissionUnlocked with a mission index when a threshold is met. The index
 * matches a position in missions. PlayerController.UnlockBall maps indices 0 to 9 to ball buttons
 * and 10 and up to track buttons at index minus 10. Handlers are attached in OnEnable and removed
 * in OnDisable. Per-game counts live in the count field and lifetime counts in PlayerPrefs keys.
 */
using UnityEngine;

public class MissionController : MonoBehaviour
{
    public static event OnFirstMissionUnlocked eventOnFirstMissionUnlocked;

    /// <summary>
    /// Mission texts, indexed by the same number passed to eventOnFirstMissionUnlocked; GetMission
    /// reads them.
    /// </summary>
    static string[] missions = new string[20] {"play 5 games",
        "",
        "revive 2 times",
        "Fall off and land back on the road 1 times in one game",
        "score 50 points in one game",
        "play 25 games",
        "play 50 games",
        "play 75 games",
        "play 100 games",
        "Fall off and land back on the road 3 times in one game",
        "Fall off and land back on the road 25 times total in game",
        "score 100 points in one game",
        "score 500 points in total",
        "cross 1000 checkpoints total",
        "Fall off and land back on the road 10 times in one game",
        "" ,
        "Fall off and land back on the road 50 times total in game",
        "score 25 points in one game",
        "score 100 points in total",
        "score 250 points in total"};

    /// <summary>
    /// Fall-and-land count for this component's lifetime, which is one game: the scene reloads for
    /// the next. The total across games is saved in PlayerPrefs.
    /// </summary>
    int count;

    /// <summary>
    /// Receives the mission index; PlayerController.UnlockBall subscribes to it.
    /// </summary>
    public delegate void OnFirstMissionUnlocked(int ballIndex);

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Runs on each game over (eventOnPlayerDead). The checks use exact equality, so each milestone
    /// fires once, on the game that reaches it: the 25th game raises 5.
    /// </summary>
    private void NewGamePlayed()
    {
        int games = PlayerPrefs.GetInt("total_game_played", 0);
        games++;
        PlayerPrefs.SetInt("total_game_played", games);
        if(games == 5)
        {
            eventOnFirstMissionUnlocked(0);
        }
        else if(games == 25)
        {
            eventOnFirstMissionUnlocked(5);
        }
        else if (games == 50)
        {
            eventOnFirstMissionUnlocked(6);
        }
        else if (games == 75)
        {
            eventOnFirstMissionUnlocked(7);
        }
        else if (games == 100)
        {
            eventOnFirstMissionUnlocked(8);
        }
    }

    private void GameRevived()
    {
        int revives = PlayerPrefs.GetInt("total_revive", 0);
        revives++;
        PlayerPrefs.SetInt("total_revive", revives);
        if (revives == 2)
        {
            eventOnFirstMissionUnlocked(2);
        }
    }

    /// <summary>
    /// The per-game count and the saved total are checked independently, so one landing can raise
    /// two missions: the third landing of a game that also brings the lifetime total to 25 raises 9
    /// and then 10. Nothing is counted while no listener is attached.
    /// </summary>
    private void FallAndLanded()
    {

        if (eventOnFirstMissionUnlocked != null)
        {
            count++;
            int total = PlayerPrefs.GetInt("total_fall_and_land", 0) + 1;
            PlayerPrefs.SetInt("total_fall_and_land", total);
            if(count == 1)
            {
                eventOnFirstMissionUnlocked(3);
            }
            else if(count == 3)
            {
                eventOnFirstMissionUnlocked(9);
            }
            if (total == 25)
            {
                eventOnFirstMissionUnlocked(10);
            }
            if (count == 10)
            {
                eventOnFirstMissionUnlocked(14);
            }
            if (total == 50)
            {
                eventOnFirstMissionUnlocked(16);
            }
        }
    }

    /// <summary>
    /// Takes the final score of a game. The checks use &gt;=, so once a threshold is reached it
    /// fires again on every later game; a score of 120 raises 4, 11 and 17. UnlockBall ignores
    /// repeats because it only changes buttons that are still NORMAL.
    /// </summary>
    private void Score(int newScore)
    {
        int totalScore = PlayerPrefs.GetInt("total_score", 0);
        totalScore += newScore;
        PlayerPrefs.SetInt("total_score", totalScore);
        if (newScore >= 50)
        {
            eventOnFirstMissionUnlocked(4);
        }

        if(newScore >= 100)
        {
            eventOnFirstMissionUnlocked(11);
        }

        if(newScore >= 25)
        {
            eventOnFirstMissionUnlocked(17);
        }
        
        if(totalScore >= 500)
        {
            eventOnFirstMissionUnlocked(12);
        }

        if (totalScore >= 100)
        {
            eventOnFirstMissionUnlocked(18);
        }

        if (totalScore >= 250)
        {
            eventOnFirstMissionUnlocked(19);
        }
    }

    /// <summary>
    /// Past 1000 crossings, every further crossing raises 13 again.
    /// </summary>
    private void CheckpointCrossed()
    {
        int totalCheckpointCrossed = PlayerPrefs.GetInt("total_checkpoint_collected", 0);
        totalCheckpointCrossed++;
        PlayerPrefs.SetInt("total_checkpoint_collected", totalCheckpointCrossed);
        if (totalCheckpointCrossed >= 1000)
        {
            eventOnFirstMissionUnlocked(13);
        }
    }

    /// <summary>
    /// The events are static and outlive this component, so each += here needs the matching -= in
    /// OnDisable.
    /// </summary>
    private void OnEnable()
    {
        PlayerController.eventOnPlayerCollidedWithCheckpoint += CheckpointCrossed;
        PlayerController.eventOnPlayerDead += NewGamePlayed;
        PlayerController.eventOnPlayerFallAndLand += FallAndLanded;
        PlayerController.eventOnPlayerDeadWithPoint += Score;
        AdMob.EventOnVideoAdRewarded += GameRevived;
    }

    private void OnDisable()
    {
        PlayerController.eventOnPlayerCollidedWithCheckpoint -= CheckpointCrossed;
        PlayerController.eventOnPlayerDead -= NewGamePlayed;
        PlayerController.eventOnPlayerFallAndLand -= FallAndLanded;
        PlayerController.eventOnPlayerDeadWithPoint -= Score;
        AdMob.EventOnVideoAdRewarded -= GameRevived;
    }

    /// <summary>
    /// index must be 0 to 19; any other value makes the array access throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static string GetMission(int index)
    {
        return missions[index];
    }
}
