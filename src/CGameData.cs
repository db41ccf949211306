/*
 * Keeps one session's progress (balls, level, score, shot counts and tutorial flags) in a lazily
 * created singleton and mirrors it to PlayerPrefs. Reading Instance registers it with EventManager
 * for tutorial and achievement events. HandleEvent then shows each tutorial text once through a
 * queued dialog and stores achievement strings. saveData, loadData and clearSaveData move the
 * fields to and from PlayerPrefs. levelCompleteLogic turns the shot counts and the completion
 * value into accuracy, a score bonus and the next level.
 */
using UnityEngine;

/// <summary>
/// CGameData is a singleton class used for holding and saving game state throughout a session
/// </summary>

public class CGameData : IEventListener
{
    private static CGameData instance;

    /// <summary>
    /// Indices into tutorialText and tutorialSeen, both of which are sized 4.
    /// </summary>
    public static int TUTORIAL_FIRST_LEVEL = 0, TUTORIAL_MOVING_TARGET = 1, TUTORIAL_BONUS_TARGET = 2, TUTORIAL_SLICE_METER = 3;
    public static int ACHIEVEMENT_LONG_SHOT = 1, ACHIEVEMENT_MOVING_TARGET = 2, ACHIEVEMENT_HIGH_SCORE = 3, ACHIEVEMENT_THREE_IN_A_ROW, ACHIEVEMENT_FINISH_LEVEL_1 = 4, ACHIEVEMENT_FINISH_LEVEL_4 = 5, ACHIEVEMENT_FINISH_LEVEL_8 = 6, ACHIEVEMENT_FINISH_LEVEL_11 = 7;

    public int numBalls = 5;
    public int level = 1;
    public int score;

    public int numShotsFired;
    public int numShotsHit;

    public int numContinues;

    /// <summary>
    /// Completion value that levelCompleteLogic passes to isLevelComplete.
    /// </summary>
    public float levelComplete;
    public float levelCompletePercentage = 49;

    public float accuracy;

    private string[] tutorialText;
    private bool[] tutorialSeen;

    public CGameData()
    {
        // A second construction logs and returns before touching any field, so the first instance
        // stays the one Instance returns.
        if (instance != null)
        {
            Debug.LogError("Cannot have two instances of singleton. Self destruction in 3...");
            return;
        }

        instance = this;

        numBalls = 5;
        level = 1;
        score = 0;

        numShotsFired = 0;
        numShotsHit = 0;

        tutorialText = new string[4];
        tutorialText[TUTORIAL_FIRST_LEVEL] = "Welcome To Galvolia Hills Driving Range.\n\nGrab your club and take a whack at some balls!";
        tutorialText[TUTORIAL_MOVING_TARGET] = "Some targets can move now!\n Aim Carefully";
        tutorialText[TUTORIAL_BONUS_TARGET] = "Red targets award extra balls";
        tutorialText[TUTORIAL_SLICE_METER] = "Time your shots to avoid hooking and slicing";

        tutorialSeen = new bool[4];
        tutorialSeen[TUTORIAL_FIRST_LEVEL] = false;
        tutorialSeen[TUTORIAL_MOVING_TARGET] = false;
        tutorialSeen[TUTORIAL_BONUS_TARGET] = false;
        tutorialSeen[TUTORIAL_SLICE_METER] = false;
    }

    bool IEventListener.HandleEvent(IEvent evt)
    {
        if (evt.GetName() == "EventTutorial")
        {
            // The data is a boxed int; -1 is what EventTutorial carries when no tutorial was set.
            int tut = (int)evt.GetData();
            if (tut == -1) return true;
            // The tutorial is flagged before its dialog is queued, so each one is shown at most
            // once per session, or across sessions once loadData restores the flags.
            if (!tutorialSeen[tut])
            {
                tutorialSeen[tut] = true;
                EventManager.instance.QueueEvent(new EventCreateDialogBox(tutorialText[tut]));
            }
            return true;
        }

        if (evt.GetName() == "EventAchievement")
        {
            string saveString = (evt.GetData() as string);
            // The text before the first comma becomes the PlayerPrefs key and the whole string the
            // value, so a repeated achievement overwrites its own entry.
            string[] splitString = saveString.Split(new char[] {','});
            PlayerPrefs.SetString(splitString[0], saveString);
            return true;
        }

        // Any other event is logged and reported as not handled.
        string data = (evt.GetData() as string);
        Debug.Log("CGameData Event received: " + evt.GetName() + " with data: " + data);

        return false;
    }

    public static CGameData Instance
    {
        get 
        {
            if (instance == null)
            {
                new CGameData();
            }

            EventManager.instance.AddListener(instance, "EventTutorial");
            EventManager.instance.AddListener(instance, "EventAchievement");

            return instance; 
        }
    }

    public void OnApplicationQuit()
    {
        saveData();
        instance = null;
    }

    public int getLevel()
    {
        return level;
    }

    public void setLevel(int newLevel)
    {
        level = newLevel;
    }

    public void saveData()
    {
        PlayerPrefs.SetInt("numBalls", numBalls);
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("numShotsFired", numShotsFired);
        PlayerPrefs.SetInt("numShotsHit", numShotsHit);
        PlayerPrefs.SetInt("numContinues", numContinues);
        // Tutorial flags are stored as text such as "True,False,False,False".
        string tutString = boolArrayToString(tutorialSeen);
        PlayerPrefs.SetString("tutorialSeenString", tutString);
    }

    public void loadData()
    {
        // A save with level 0 or score 0 is treated as absent and leaves the current state
        // untouched.
        if (PlayerPrefs.GetInt("level") == 0 || PlayerPrefs.GetInt("score") == 0) return;

        level = PlayerPrefs.GetInt("level");
        score = PlayerPrefs.GetInt("score");
        numBalls = PlayerPrefs.GetInt("numBalls");
        numShotsFired = PlayerPrefs.GetInt("numShotsFired");
        numShotsHit = PlayerPrefs.GetInt("numShotsHit");
        numContinues = PlayerPrefs.GetInt("numContinues");
        string tutString = PlayerPrefs.GetString("tutorialSeenString");
        // Replaces the array with one sized by the stored string, so its length follows what was
        // saved.
        tutorialSeen = StringToBoolArray(tutString);
    }

    public bool hasSavedGame()
    {
        // Only a save past level 1 with a nonzero score counts as resumable.
        if (PlayerPrefs.GetInt("level") <= 1 || PlayerPrefs.GetInt("score") == 0) return false;

        return true;
    }

    public void clearSaveData()
    {
        // Resets the stored values to the starting ones and leaves the stored tutorial flags as
        // they are.
        PlayerPrefs.SetInt("numBalls", 5);
        PlayerPrefs.SetInt("level", 1);
        PlayerPrefs.SetInt("score", 0);
        PlayerPrefs.SetInt("numShotsFired", 0);
        PlayerPrefs.SetInt("numShotsHit", 0);
        PlayerPrefs.SetInt("numContinues", 0);
    }

    public void clearData()
    {
        numBalls = 5;
        level = 1;
        score = 0;
        numShotsFired = 0;
        numShotsHit = 0;
        levelComplete = 0;
        levelCompletePercentage = 49;
        accuracy = 0;

        for (int i = 0; i < tutorialSeen.Length; ++i)
        {
            tutorialSeen[i] = false;
        }
    }

    public void levelCompleteLogic()
    {
        // Computed in float: 3 hits from 4 shots gives 75. With no shots fired, 0/0 gives NaN,
        // which is turned into 0 below.
        accuracy = numShotsHit;
        accuracy /= numShotsFired;
        accuracy *= 100;

        if (float.IsNaN(accuracy))
        {
            accuracy = 0;
        }

        if (isLevelComplete(levelComplete))
        {
            // Adds 100 per remaining ball plus 100 per level: 2 balls left on level 3 adds 200 +
            // 300 = 500 before moving to level 4.
            score += numBalls * 100;
            score += (level * 100);
            level++;
        }
    }

    public bool isLevelComplete(float curPercent)
    {
        // The comparison is strictly greater, so at the default threshold a value of 49 is not
        // enough but 49.5 is.
        if (curPercent > levelCompletePercentage)
        {
            return true;
        }

        return false;
    }

    public string boolArrayToString(bool[] array)
    {
        string data = string.Empty;
        for (int i = 0; i < array.Length; ++i)
        {
            // bool.ToString gives "True" or "False", and the trailing comma is removed below, so
            // {true, false} becomes "True,False" and an empty array gives an empty string.
            data += array[i].ToString();
            data += ",";
        }
        if (data.Length > 0)
        {
            data = data.Remove(data.Length - 1);
        }

        return data;
    }

    public bool[] StringToBoolArray(string data)
    {
        // Matching is exact and case-sensitive, so anything but "True" reads as false; an empty
        // string splits into one element and yields a single false.
        string[] split = data.Split(new char[] {','});
        bool[] array = new bool[split.Length];

        for (int i = 0; i < split.Length; ++i)
        {
            if (split[i] == "True")
            {
                array[i] = true;
            }
            else
            {
                array[i] = false;
            }
        }

        return array;
    }

    public bool hasTutorialBeenSeen(int index)
    {
        // The index must be one of the TUTORIAL_ constants; anything outside 0 to 3 throws.
        return tutorialSeen[index];
    }

    public void awardAchievement(int id)
    {
        // The dialog and the EventAchievement are queued only when MyGalvolia.isAwardCompleted
        // returns false, while MyGalvolia.awardAchievement is called either way. The queued string
        // reaches this class's HandleEvent, which stores it in PlayerPrefs.
        if (!MyGalvolia.isAwardCompleted(id))
        {
            Achievement achievement = MyGalvolia.getAchievement(id);
            EventManager.instance.QueueEvent(new EventCreateDialogBox("Achievement!\n" + achievement.name));

            EventManager.instance.QueueEvent(new EventAchievement(achievement.ToString()));
        }

        MyGalvolia.awardAchievement(id);
    }
}
