using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class MainUI : MonoBehaviour {

	public Text LoadingText;

    public Sprite SoundOnSprite;
    public Sprite SoundOffSprite;
    public Button SoundButton;

    public GameObject LevelSelectionPanel;
    public GameObject MainMenuPanel;
    public GameObject ExitPanel;

    public GameObject LoadingPanel;

    public Button[] LevelsButton;
    AsyncOperation ao;
    // Use this for initialization
    void Start()
    {

        Time.timeScale = 1f;
        AdsManager.Instance.isinterstitialclicked = false;

        if (GameManager.Instance.GetSound())
        {
            AudioListener.pause = false;
            SoundButton.GetComponent<Image>().sprite = SoundOnSprite;
        }
        else
        {
            AudioListener.pause = true;
            SoundButton.GetComponent<Image>().sprite = SoundOffSprite;
        }

        if (GameManager.PlayNextMatch)
        {
            LoadingPanel.SetActive(false);
            OnPlayPressed();
        }
        SoundManager.Instance.SoundVol(0.8f);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MainMenuPanel.activeInHierarchy)
            {
                OnBackPressed("MainMenuPanel");
            }
            else if (LevelSelectionPanel.activeInHierarchy)
            {
                OnBackPressed("LevelSelectionPanel");
            }
            else if (ExitPanel.activeInHierarchy)
            {
                OnBackPressed("ExitPanel");
            }
        }
    }

    public void SoundOnOff()
    {
        if (GameManager.Instance.GetSound())
        {

            AudioListener.pause = true;
            SoundButton.GetComponent<Image>().sprite = SoundOffSprite;
            GameManager.Instance.SoundOnOrOff(false);
        }
        else
        {
            AudioListener.pause = false;
            SoundButton.GetComponent<Image>().sprite = SoundOnSprite;
            GameManager.Instance.SoundOnOrOff(true);
        }
    }

    public void LevelToUpload(int _WhichLevel)
    {
        GameManager.Instance.SetWhichLevel(_WhichLevel - 1);
        LoadingPanel.SetActive(true);
        StartCoroutine("LoadPlay");
        StartCoroutine("LoadInterstial");
        Invoke("LoadIfAdNotShow", 7);
    }

    IEnumerator LoadPlay()
    {
        ao = Application.LoadLevelAsync("Play");
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            LoadingText.text = "Loading Level " + (progress * 100).ToString("0") + "%";
            if (ao.progress >= 0.9f && AdsManager.Instance.isinterstitialclicked)
            {
                ao.allowSceneActivation = true;

            }
            yield return null;
        }
    }
    void LoadIfAdNotShow()
    {
        ao.allowSceneActivation = true;
    }
    IEnumerator LoadInterstial()
    {
        yield return new WaitForSeconds(2);
        AdsManager.Instance.ShowInterstitial();
    }

    public void OnPlayPressed()
    {
        LevelSelectionPanel.SetActive(true);
        MainMenuPanel.SetActive(false);

        for (int i= 1; i < LevelsButton.Length; i++)
        {
			Debug.Log ("fd");
            if (GameManager.Instance.GetLevel(i))
            {
                LevelsButton[i].transform.GetChild(0).gameObject.SetActive(false);
                LevelsButton[i].GetComponent<Button>().enabled = true;
            }
        }
    }

    public void OnBackPressed(string backfrom)
    {
        switch (backfrom)
        {
            case  "LevelSelectionPanel":
                {
                    AdsManager.Instance.ShowStartApp();
                    MainMenuPanel.SetActive(true);
                    LevelSelectionPanel.SetActive(false);
                }
                break;

            case  "MainMenuPanel":
                {
                    ExitPanel.SetActive(true);
                    MainMenuPanel.SetActive(false);
                }
                break;

            case "ExitPanel":
                {
                    MainMenuPanel.SetActive(true);
                    ExitPanel.SetActive(false);
                }
                break;
        }
    }
		
	public void RateUs(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dalmelio.metro.bus.game.free");
	}

	 public void AdClickMain()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dalmelio.train.simulator.game");
	}

	public void AdClickExit()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dalmelio.transport.bus.game.free");
	}
#if !UNITY_EDITOR && UNITY_ANDROID
	public void share()
	{
        string shareSubject = "I Play this lovely pk metro bus game and enjoy a lot. Give a try";
        string link = "https://play.google.com/store/apps/details?id=com.dalmelio.metro.bus.game.free";

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), link);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

#endif


    public void OnExit()
    {
        ExitPanel.SetActive(true);
        MainMenuPanel.SetActive(false);

    }


    public void QuitGame()
    {
        Application.Quit();
    }
}
