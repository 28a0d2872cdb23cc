/*
 * Handles the review prompt's buttons. Init stores the scene to go to next, and cancel changes to
 * that scene through CommonObjectManager. The other two buttons open the store page and a
 * pre-filled feedback mail.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReviewPanelmanager : SingletonMonoBehaviour<ReviewPanelmanager>
{
    string _nextJumpSceneName = string.Empty;

    public void Init(string next_jump_scene)
    {
        _nextJumpSceneName = next_jump_scene;
    }

    public void OpenReview()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }

    public void CancelReview()
    {
        CommonObjectManager.Instance.SceneChange(_nextJumpSceneName);
    }

    public void OpenImprovement()
    {
        Application.OpenURL("mailto:feedback@support.example?subject=おしゅしだよのりゃんげーむだよ　改善希望");
    }
}
