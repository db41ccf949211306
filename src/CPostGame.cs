/*
 * Runs the post-level screen. Start has CGameData apply its level-complete logic, then compares
 * the completion percentage with the threshold to pick a next-level or replay label, fills the
 * result labels and saves. It posts the score to the MyGalvolia service when the level counts as
 * complete, and shows an ad after levels 3 and 6. Update polls the service's score state every
 * frame and requests awards once. The quit and replay buttons switch the labels to "LOADING..."
 * before loading a scene.
 */
using UnityEngine;

public class CPostGame : MonoBehaviour
{
	public SpriteText uiLevelName;
	public SpriteText uiLevelPercentage;
	public SpriteText uiAccuracy;
	public SpriteText uiBallBonus;
	public SpriteText uiLevelScore;
	public SpriteText replayText;
	public SpriteText infoText;
	
	public AudioClip levelCompleteSound;
	public Texture2D backdrop;
	
	private bool	isLoading;
	private bool	levelComplete;
	private string	playButtonLabel;
	
	private bool updateAwards;
	
	void Start ()
	{
		CGameData.Instance.levelCompleteLogic();
		updateAwards=false;
		
		// The comparison is strict, so a percentage equal to the threshold gets the replay label.
		if(CGameData.Instance.levelComplete>CGameData.Instance.levelCompletePercentage)
		{
			playButtonLabel="START LEVEL "+  CGameData.Instance.level;
			levelComplete=true;
			AudioSource.PlayClipAtPoint(levelCompleteSound, this.transform.position);
		}else
		{
			playButtonLabel="REPLAY LEVEL " + CGameData.Instance.level;
			levelComplete=false;
		}

		replayText.Text=playButtonLabel;
		updateUI();

		CGameData.Instance.saveData();

		// When the level is complete, the score is posted one level lower, matching the number
		// updateUI shows. For example, level 4 here posts as level 3.
		int postLevel=levelComplete==true?CGameData.Instance.level-1:CGameData.Instance.level;

		// Posting uses CGameData's own isLevelComplete check, which is separate from the threshold
		// comparison above.
		if (CGameData.Instance.isLevelComplete(CGameData.Instance.levelComplete))
		{
			MyGalvolia.postScoreToServer(CGameData.Instance.score,postLevel);
		}

		if (CGameData.Instance.level == 3)
		{
			AppsSavvyAndroid.initAndShowAd("YOUR_APP_ID", "game/complete/level", "4", "2");
		}

		if (CGameData.Instance.level == 6)
		{
			AppsSavvyAndroid.initAndShowAd("YOUR_APP_ID", "game/complete/level", "4", "2");
		}
	}

	public void HeyZapCheckIn()
	{
		HeyzapLib.checkin();
	}
	
	public void UIQuit()
	{
		isLoading=true;
		// The labels are refreshed before LoadLevel so they show the loading text while the next
		// scene loads.
		updateUI();

		Application.LoadLevel("title");
	}
	
	public void UIReplay()
	{
		isLoading=true;
		updateUI();
		
		Application.LoadLevel("theGame");
	}
	
	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android the Escape key is the back button, and it quits after CGameData's quit
			// handling.
			if (Input.GetKey(KeyCode.Escape))
			{
				CGameData.Instance.OnApplicationQuit();
				Application.Quit();
				return;
			}
		}

		if (MyGalvolia.isValidUser () && MyGalvolia.isScoresValid ())
		{
			switch (MyGalvolia.getScoreDataState ())
			{
				case EDataState.kUNINITIALISED:
					infoText.Text = string.Empty;
				break;
				
				case EDataState.kLOADING:
					infoText.Text = string.Empty;
				break;
				
				case EDataState.kVALID:
					infoText.Text = string.Empty;

				// The flag limits the awards request to one per screen, sent the first time the
				// score data is valid.
				if (!updateAwards)
				{
					MyGalvolia.getAwardsfromServer();
					updateAwards=true;
				}
				break;

				default:

					break;
			}
		}
		else
		{

			infoText.Text = string.Empty;	

		}
	}
	
	void updateUI()
	{
		GUIStyle	bkg=new GUIStyle();
		bkg.normal.background=backdrop;
		
		if(!isLoading)
		{
			// Level 1 and failed levels show level unchanged. A completed later level shows level
			// minus one, so completing level 1 still shows 1, never 0.
			int printLevel=CGameData.Instance.level<=1||levelComplete==false?CGameData.Instance.level:CGameData.Instance.level-1;
			
			uiLevelName.Text="LEVEL "+ printLevel;
			
			uiLevelPercentage.Text=CGameData.Instance.levelComplete+"%";
			
			// Each remaining ball is worth 100, so 3 balls shows "Ball Bonus: 300". Accuracy is
			// shown with two decimals.
			uiBallBonus.Text="Ball Bonus: " + CGameData.Instance.numBalls*100;
			
			uiAccuracy.Text="Accuracy: " + CGameData.Instance.accuracy.ToString("N2") + "%";
			
			uiLevelScore.Text="Score: " + CGameData.Instance.score;
			
		}else{
			
			uiLevelName.Text="LOADING...";
			uiLevelPercentage.Text=string.Empty;
			uiBallBonus.Text=string.Empty;
			uiAccuracy.Text=string.Empty;
			uiLevelScore.Text=string.Empty;
		}
	}

	
}
