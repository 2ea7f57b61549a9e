// Stand-in for the Unity 4 engine: legacy animation. Clips are names with a length and events;
// a playing state's time runs with the game's time, ends or wraps by its wrap mode, and an event
// calls the named method on the object's scripts when the time passes it. No pose is computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public sealed class AnimationEvent
    {
        public string functionName = string.Empty;
        public float time;
        public string stringParameter = string.Empty;
        public int intParameter;
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            m_events.Add(evt);
        }

        public AnimationEvent[] events
        {
            get { return m_events.ToArray(); }
        }
    }

    public class TrackedReference
    {
        /// <summary>
        /// Only a null check, where Unity's conversion also gives false once the engine object
        /// behind the reference is gone.
        /// </summary>
        public static implicit operator bool(TrackedReference exists)
        {
            return exists != null;
        }
    }

    public sealed class AnimationState : TrackedReference
    {
        readonly AnimationClip m_clip;
        internal bool m_playing;
        float m_time;

        internal AnimationState(AnimationClip clip, WrapMode wrapMode)
        {
            m_clip = clip;
            speed = 1f;
            this.wrapMode = wrapMode;
        }

        public AnimationClip clip { get { return m_clip; } }
        public string name { get { return m_clip.name; } }
        public float length { get { return m_clip.length; } }
        public float speed { get; set; }
        public WrapMode wrapMode { get; set; }

        public float time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public float normalizedTime
        {
            get { return length > 0 ? m_time / length : 0f; }
            set { m_time = value * length; }
        }

        internal void Step(GameObject owner, float deltaTime)
        {
            float from = m_time;
            float to = m_time + deltaTime * speed;
            WrapMode mode = wrapMode == WrapMode.Default ? m_clip.wrapMode : wrapMode;
            bool wraps = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            bool ends = !wraps && mode != WrapMode.ClampForever && to >= length;
            float limit = wraps ? to : System.Math.Min(to, length);
            foreach (AnimationEvent e in m_clip.m_events.ToArray())
            {
                if (!m_playing)
                    break;
                if (length <= 0)
                {
                    if (from == 0)
                        Fire(owner, e);
                    continue;
                }
                for (float t = e.time; t <= limit; t += length)
                {
                    if (t > from || (from == 0 && t == 0))
                        Fire(owner, e);
                    if (!wraps)
                        break;
                }
            }
            m_time = to;
            if (ends)
            {
                m_playing = false;
                m_time = 0;
            }
            else if (wraps && length > 0 && m_time >= length)
                m_time %= length;
        }

        static void Fire(GameObject owner, AnimationEvent e)
        {
            object arg = e.stringParameter;
            foreach (Component c in owner.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed)
                    continue;
                System.Reflection.MethodInfo m = mb.GetType().GetMethod(e.functionName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (m == null)
                    continue;
                System.Reflection.ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType == typeof(int))
                    arg = e.intParameter;
                Loop.CallWithArgument(mb, e.functionName, arg);
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField]
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField]
        WrapMode m_WrapMode;
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set
            {
                m_WrapMode = value;
                foreach (AnimationState s in States())
                    s.wrapMode = value;
            }
        }

        /// <summary>Adds a clip under a name, as the model's import settings would list it.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            m_Clips.RemoveAll(c => c.name == newName);
            m_Clips.Add(clip);
            m_states.Remove(newName);
        }

        List<AnimationState> States()
        {
            List<AnimationState> list = new List<AnimationState>();
            foreach (AnimationClip clip in m_Clips)
                list.Add(this[clip.name]);
            return list;
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (m_states.TryGetValue(name, out state))
                    return state;
                AnimationClip clip = GetClip(name);
                if (clip == null)
                    return null;
                state = new AnimationState(clip, m_WrapMode);
                m_states[name] = state;
                return state;
            }
        }

        public AnimationClip GetClip(string name)
        {
            return m_Clips.Find(c => c.name == name);
        }

        public bool Play()
        {
            // Plays the first clip in the list, where Unity's parameterless Play plays the
            // component's default clip, which need not be the first.
            return m_Clips.Count > 0 && Play(m_Clips[0].name);
        }

        /// <summary>Plays the clip from its start and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            foreach (AnimationState s in States())
                s.m_playing = false;
            state.time = 0;
            state.m_playing = true;
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f);
        }

        /// <summary>Without blending: the clip goes on if it already plays, else it starts.</summary>
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state != null && state.m_playing)
            {
                foreach (AnimationState s in States())
                    s.m_playing = s == state;
                return;
            }
            Play(animation);
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.m_playing;
        }

        public bool isPlaying
        {
            get { return States().Exists(s => s.m_playing); }
        }

        public void Stop()
        {
            foreach (AnimationState s in States())
            {
                s.m_playing = false;
                s.time = 0;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.m_playing = false;
                state.time = 0;
            }
        }

        /// <summary>
        /// Empty in this stub, so no pose is written, where Unity applies the current state of the
        /// enabled clips to the object at once.
        /// </summary>
        public void Sample()
        {
        }

        internal static void StepAll()
        {
            foreach (Animation a in Loop.Running<Animation>())
            {
                foreach (AnimationState s in a.States())
                {
                    if (s.m_playing && !a.m_destroyed)
                        s.Step(a.gameObject, Time.deltaTime);
                }
            }
        }
    }
}
