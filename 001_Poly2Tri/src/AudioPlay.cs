/*
 * Component holding an audio name and its sound type, SFX by default.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour
{
	public string m_audioName;
	public SoundType type = SoundType.SFX;
}
