// Stand-in for UnityEngine.Animator, Animation, AnimationClip and RuntimeAnimatorController (Unity engine): no clips play; parameters and the current state are held and its time advances.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        /// <summary>
        /// empty is always true in this stub, whereas Unity reports false once the clip holds
        /// curves.
        /// </summary>
        public bool empty => true;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal float time, len;
        /// <summary>
        /// speed is fixed at 1 here; Unity returns the speed set on the current state.
        /// </summary>
        public float speed => 1f;
    }

    public class Animator : Behaviour, IFrameTick
    {
        public Animator() { FrameHooks.Add(this); }
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly HashSet<int> triggers = new HashSet<int>();
        int state_hash;
        float state_time;
        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        /// <summary>
        /// Always an empty array here; Unity lists the controller's parameters.
        /// </summary>
        public AnimatorControllerParameter[] parameters => new AnimatorControllerParameter[0];

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return (int)(crc ^ 0xFFFFFFFF);
        }

        public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        public void SetTrigger(string name) => triggers.Add(StringToHash(name));

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        /// <summary>
        /// The layer argument is ignored here; Unity plays the state on the given layer.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            state_hash = stateNameHash;
            state_time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void Rebind() { floats.Clear(); ints.Clear(); bools.Clear(); triggers.Clear(); state_hash = 0; state_time = 0f; }
        /// <summary>
        /// Update clears every trigger here; in Unity a trigger stays set until a transition
        /// consumes it or ResetTrigger is called.
        /// </summary>
        public void Update(float deltaTime) { state_time += deltaTime * speed; triggers.Clear(); }
        void IFrameTick.FrameTick() => Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    public class Avatar : Object { }

    public sealed class Animation : Behaviour, IFrameTick
    {
        string playing_name;
        float play_time;
        public Animation() { FrameHooks.Add(this); }
        public AnimationClip clip { get; set; }
        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(PlayMode mode) => Play();
        /// <summary>
        /// Always returns true here; Unity returns false when no animation of that name exists.
        /// </summary>
        public bool Play(string animation) { playing_name = animation; play_time = 0f; return true; }
        public bool Play(string animation, PlayMode mode) => Play(animation);
        public void Stop() { playing_name = null; }
        public void Stop(string name) { if (playing_name == name) playing_name = null; }
        void IFrameTick.FrameTick() { if (playing_name != null) play_time += Time.deltaTime; }
    }

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
}
