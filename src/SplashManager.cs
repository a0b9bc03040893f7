using Zentabex;
using UnityEngine;

public class SplashManager : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // init
        InitGameManager();

        // check first run
        if (PlayerPrefs.GetInt("firstRun", 1) == 1)
        {
            // firstRun reads 1 when the key is missing, so this runs only on the first launch.
            FirstRun();
        }

        // load main scene
        Invoke("LoadMainScene", 2.1f);
    }

    /// <summary>
    /// game manager init
    /// </summary>
    public void InitGameManager()
    {
        // Starts Init as a coroutine without waiting; the main scene loads after a fixed 2.1
        // seconds whether or not it has finished.
        StartCoroutine(GameManager.Instance.Init());
    }

    /// <summary>
    /// first run
    /// </summary>
    private void FirstRun()
    {
        PlayerPrefs.SetInt("firstRun", 0);
    }

    #region Scene Loader
    /// <summary>
    /// load main scene
    /// </summary>
    public void LoadMainScene()
    {
        GameManager.Instance.LoadMainScene();
    }
    #endregion
}
