/*
 * Plays a clip that can ignore Time.timeScale, with Start looping this object's clip that way.
 * When ignoring time scale, Play advances its own progress by real time between frames, writes it
 * as normalizedTime and samples by hand. At each clip end, the state's wrap mode decides whether
 * to restart, reverse, hold or stop.
 */
using UnityEngine;
using System.Collections;

public class PlayIgnoreTimeScale : MonoBehaviour {
    public AnimationClip clip = null;
    void Start()
    {
        if(clip!=null)
        {
          // Play looks the state up by clip name on this object's Animation.
          StartCoroutine(Play(animation, clip.name, WrapMode.Loop, true));
        }
    }

    public static IEnumerator Play(Animation animation,string clipName, WrapMode wrapMode, bool ignoreTimeScale)
    {
        animation.wrapMode = wrapMode;

        if (ignoreTimeScale)
        {
            AnimationState _currState;
            float _animLength = 0f;
            bool isPlaying = true;
          
            float _progressTime = 0f;//计算当前已进行的时间
            float _timeAtLastFrame = 0f;//记录上一帧的时间
            float _timeAtCurrentFrame = 0f;//记录当前帧的时间
            bool _inReversePlaying = false;//点明是否反向播放
            float _deltaTime = 0f;//时间差
            _currState = animation[clipName];
            _animLength = _currState.length;

            animation.Play(clipName);
            // Seeded just before the loop, so the first pass measures almost no elapsed time.
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                _deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;
                // Scaled by state speed: speed 2 over 0.016 s of real time adds 0.032.
                _progressTime += _deltaTime * _currState.speed;//真实动作时间
                // Reversed, progress 0.25 of a 1 s clip gives normalized 0.75.
                _currState.normalizedTime = _inReversePlaying ? (1.0f - _progressTime/_animLength) :(_progressTime/_animLength);
                animation.Sample();//对当前设置的动作采样，播放出来
                if (_progressTime >= _animLength)//一次动作已完成，就做下一次动作做的准备
                {
                    switch (_currState.wrapMode)
                    {
                        case WrapMode.Loop:
                            {
                                // Any overshoot past the clip length is dropped on restart.
                                _progressTime = 0f;
                            }
                            break;
                        case WrapMode.PingPong:
                            {
                                _progressTime = 0f;
                                _inReversePlaying = !_inReversePlaying;
                            }
                            break;
                        // Progress is never reset and isPlaying stays true, so the loop keeps
                        // running.
                        case WrapMode.ClampForever://这个方式播放会保持在最后一个动作节点，相当于动作停止了
                            break;
                        case WrapMode.Default:
                            {
                                Debug.LogWarning("A Default Anim Finished. Animation should be played with wrap mode specified.");
                                isPlaying = false;
                            }
                            break;
                        case WrapMode.Once://播放一次
                        default:
                            {
                                isPlaying = false;
                            }
                            break;
                    }
                }
                // WaitForEndOfFrame does not depend on timeScale, so stepping continues while the
                // game is paused.
                yield return new WaitForEndOfFrame();//使用协程每帧固定的等待，进行真正播放
            }
            yield return null;
        }
        else
        {
            // Without ignoring time scale, the clip plays normally and the coroutine ends at once.
            animation.Play(clipName);
        }
    }
}
