/*
 * Confirmation dialog with two buttons: confirm tells PrimaryGuideUI to open guide info and hides
 * the dialog; return tells it not to, hides the dialog, then switches to the Main scene. Each
 * frame the dialog's scale follows ScreenScale's Scalar.
 */
using UnityEngine;

public class GuideConfirmUI : MonoBehaviour
{
    private Vector3 confirmSize;

    private void Awake()
    {
        var btnConfirm = transform.Find("bk/btn_confirm");
        var btnReturn = transform.Find("bk/btn_return");
        UIEventListener.Get(btnConfirm.gameObject).onClick += BtnConfirm_OnClick;
        UIEventListener.Get(btnReturn.gameObject).onClick += BtnReturn_OnClick;

        // Captured once in Awake so Update multiplies the authored scale instead of compounding
        // the scale from the previous frame.
        confirmSize = transform.localScale;
    }

    void Update()
    {
        if (ScreenScale.Instance)
        {
            Vector3 size = confirmSize * ScreenScale.Instance.Scalar;
            transform.localScale = size;
        }
    }

    private void BtnConfirm_OnClick(GameObject obj)
    {
        // With no PrimaryGuideUI instance the click does nothing and the dialog stays visible.
        if (PrimaryGuideUI.Instance != null)
        {
            PrimaryGuideUI.Instance.SetOpenGuideInfo(true);
            this.gameObject.SetActive(false);
        }
    }

    private void BtnReturn_OnClick(GameObject obj)
    {
        if (PrimaryGuideUI.Instance != null)
        {
            PrimaryGuideUI.Instance.SetOpenGuideInfo(false);
            this.gameObject.SetActive(false);

            // Runs only after the dialog is hidden and the guide flag is cleared.
            SceneMgr.ChangeScene(SceneType.Main, SceneState.None, null); 
        }
    }
}
