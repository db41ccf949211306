/*
 * Runs the title menu. Awake initialises the MyGalvolia service and shows the start panel, and
 * Start shows the continue button only when CGameData has a saved game. The buttons start a fresh
 * game, resume a saved one, show the score or award panels, or quit. Update copies the service's
 * head type and gender into PlayerPrefs every frame and handles the Android back key.
 */
using UnityEngine;


public class CStartMenu : MonoBehaviour
{
	public	UIPanelManager	menuSystem;
	public    SpriteText	jsonText;
	public	GameObject 	continueGameButton;

	private void Awake()
	{
		MyGalvolia.init ("swingshotteeoff", 8f);
		menuSystem.BringIn("StartPanel");
	}

	// Use this for initialization
	void Start ()
	{
		menuSystem.BringIn("StartPanel");

		if(CGameData.Instance.hasSavedGame())
		{
			continueGameButton.SetActiveRecursively(true);
		}else
		{
			continueGameButton.SetActiveRecursively(false);
		}

	}

	// Update is called once per frame
	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				CGameData.Instance.OnApplicationQuit();
				Application.Quit();
				return;
			}
		}

		PlayerPrefs.SetString("HeadType", MyGalvolia.headType);
		PlayerPrefs.SetString("Gender", MyGalvolia.gender);

	}
	
	public void startGame()
	{
		// Only a new game resets this flag. Loading a saved game keeps its value.
		PlayerPrefs.SetString("HowToShown","false");
		// This clears any saved progress before the game scene loads. loadGame instead restores
		// it.
		CGameData.Instance.clearData();
		MyGalvolia.startNewGame();
		Application.LoadLevel("TheGame");
	}
	
	public void loadGame()
	{
		CGameData.Instance.loadData();
		MyGalvolia.startNewGame();
		Application.LoadLevel("TheGame");
	}
	
	public void	showScores()
	{
		menuSystem.BringIn("ScorePanel");

		if (MyGalvolia.isScoresValid ())
		{
			// The service data is only logged here. While it is still loading, a placeholder
			// message is logged instead.
			Debug.Log (MyGalvolia.getHighScoresString());
		}
		else
		{
			Debug.Log ("loading top scores");
		}

	}
	
	public void	showAwards()
	{

		// Unlike showScores, this first dismisses the current panel before bringing in the award
		// panel.
		menuSystem.Dismiss(UIPanelManager.MENU_DIRECTION.Auto);
		menuSystem.BringIn("AwardPanel");
		
		if (MyGalvolia.isAwardsValid ())
		{
			Debug.Log (MyGalvolia.getAwardsString());
		}
		else
		{
			Debug.Log ("loading Awards");
		}
	}
	
	
	public void	quitGame()
	{
		Debug.Log("quit game");
		CGameData.Instance.OnApplicationQuit();
		Application.Quit();
	}
}
