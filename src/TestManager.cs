/*
 * Wires five inspector-assigned buttons to GPGSManager: test0 initializes, testA logs in, testB
 * shows the leaderboard, testC reports an achievement with the value 5.0, and testD logs out, and
 * each click logs its letter first.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

using Zentabex;

public class TestManager : MonoBehaviour
{
    [Header("Test")]
    public Button test0;
    public Button testA;
    public Button testB;
    public Button testC;
    public Button testD;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Test Manager Start");

        test0.onClick.AddListener(() =>
        {
            Debug.Log("0");

            // Each button works on its own, so nothing here makes Init run before the login,
            // leaderboard, achievement or logout calls.
            GPGSManager.Instance.Init();
        });

        testA.onClick.AddListener(() =>
        {
            Debug.Log("A");

            GPGSManager.Instance.LoginGPGS();
        });

        testB.onClick.AddListener(() =>
        {
            Debug.Log("B");

            GPGSManager.Instance.ShowLeaderBoard();
        });

        testC.onClick.AddListener(() =>
        {
            Debug.Log("C");

            GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_PLACEHOLDER", 5.0f);
        });

        testD.onClick.AddListener(() =>
        {
            Debug.Log("D");

            GPGSManager.Instance.LogoutGPGS();
        });
    }
}
