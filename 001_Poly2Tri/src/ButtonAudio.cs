/*
 * Adds a click sound to NGUI buttons. AddClickSoundToAllButton walks every UIRoot, AddButtonSound
 * hooks Btn_OnClick to each button's press event, and the handler chooses the clip.
 */
using UnityEngine;

public class ButtonAudio
{
    public static void Btn_OnClick(GameObject go, bool state)
    {
        // Only press-down (state true) plays a sound, so the release of the same click stays
        // silent.
        if (state)
        {
            string audioName = "button2";
            AudioPlay obj = go.GetComponent<AudioPlay>();
            // An AudioPlay component with a non-empty name replaces the default "button2" clip.
            if (obj && (obj.m_audioName != System.String.Empty))
            {
                audioName = obj.m_audioName;
            }
            AudioSystem.PlayMusic(audioName, 0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
        }
    }

    public static void AddClickSoundToAllButton()
    {
        UIRoot[] uiRoots = GameObject.FindObjectsOfType<UIRoot>();

        foreach (UIRoot item in uiRoots)
        {
            Transform tran = item.transform;
            AddButtonSound(tran);
        }
    }

    public static bool AddButtonSound(Transform trans)
    {
        UIButton[] buttons = trans.GetComponentsInChildren<UIButton>(true);

        foreach (UIButton item in buttons)
        {
            // Removing the handler before adding it keeps repeated calls from stacking duplicate
            // handlers on one button.
            UIEventListener.Get(item.gameObject).onPress -= new UIEventListener.BoolDelegate(Btn_OnClick);
            UIEventListener.Get(item.gameObject).onPress += new UIEventListener.BoolDelegate(Btn_OnClick);
        }

        if (buttons.Length > 0)
        {
            return true;
        }
        return false;
    }
}
