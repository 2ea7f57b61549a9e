/*
 * Tweens a coin effect to a target position. When the half-second tween ends, it credits its money
 * to the battle and destroys itself.
 */
using UnityEngine;

public class UIGoldEffect : MonoBehaviour 
{
	int m_money;

	public void InitUIGold(Vector3 targetPos,int money)
	{
		m_money = money;
		TweenPosition tweenPos = this.gameObject.GetComponent<TweenPosition>();
		if (tweenPos == null)
		{
			tweenPos = this.gameObject.AddComponent<TweenPosition>();
		}
		tweenPos.from = this.transform.localPosition;
		tweenPos.to = targetPos;
		tweenPos.style = UITweener.Style.Once;
		tweenPos.duration = 0.5f;
		tweenPos.AddOnFinished(OnTweenFinished);
		tweenPos.PlayForward();
	}

	void ChangeEffectScale()
	{
		for (int i = 0; i < this.transform.childCount; i++) 
		{
			Transform childtf = this.transform.GetChild(i);
			ParticleSystem particSystem = childtf.GetComponent<ParticleSystem>();
			if (particSystem != null)
			{
				// Multiplies each direct child's particle start size by the aspect fit factor.
				particSystem.startSize = particSystem.startSize * GetCameraScale();
			}
		}
	}

	float GetCameraScale()
	{
		// Compares the screen to a 1280x720 design aspect of about 1.78. A 4:3 screen (1.33) gives
		// 0.75 and a 2:1 screen gives about 0.89, so any mismatch yields a factor below 1.
		float designScale = 1280.0f / 720.0f;
		
		//传入4/3 16/9 底
		float wScale = (float)(Screen.width)/(float)(Screen.height);
		float fitScale = 1.0f;
		if (wScale < designScale) 
		{
			fitScale = wScale / designScale;
		} 
		else
		{
			fitScale = designScale / wScale;
		}

		return fitScale;
	}

	void OnTweenFinished()
	{
		if (Singleton<Battle>.Instance != null)
		{
			Singleton<Battle>.Instance.OnPickCoin(m_money);
		}
		GameObject.Destroy(this.gameObject);
	}
}
