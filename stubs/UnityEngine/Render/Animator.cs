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
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;
        public bool empty => true;
        public Bounds localBounds { get; set; }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time, len;
        internal bool looping;
        public int fullPathHash => hash;
        public int shortNameHash => hash;
        public int nameHash => hash;
        public int tagHash => 0;
        public float normalizedTime => len > 0f ? time / len : 0f;
        public float length => len;
        public float speed => 1f;
        public float speedMultiplier => 1f;
        public bool loop => looping;
        public bool IsName(string name) => Animator.StringToHash(name) == hash || Animator.StringToHash("Base Layer." + name) == hash;
        public bool IsTag(string tag) => false;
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

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool fireEvents { get; set; } = true;
        public bool logWarnings { get; set; } = true;
        public bool isInitialized => runtimeAnimatorController != null;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => 1;
        public AnimatorControllerParameter[] parameters => new AnimatorControllerParameter[0];
        public int parameterCount => 0;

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
        public void SetFloat(int id, float value) => floats[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(string name) => triggers.Remove(StringToHash(name));
        public void ResetTrigger(int id) => triggers.Remove(id);
        public bool IsParameterControlledByCurve(string name) => false;

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            state_hash = stateNameHash;
            state_time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) => Play(stateName, layer, fixedTime);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateName, layer, fixedTimeOffset);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = state_hash, time = state_time, len = 1f };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "";
        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : 0f;
        public void SetLayerWeight(int layerIndex, float weight) { }
        public bool HasState(int layerIndex, int stateID) => false;

        public void Rebind() { floats.Clear(); ints.Clear(); bools.Clear(); triggers.Clear(); state_hash = 0; state_time = 0f; }
        public void WriteDefaultValues() { }
        public void StopPlayback() { }
        public void StartPlayback() { }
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
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) { playing_name = animation; play_time = 0f; return true; }
        public bool Play(string animation, PlayMode mode) => Play(animation);
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation);
        public void Stop() { playing_name = null; }
        public void Stop(string name) { if (playing_name == name) playing_name = null; }
        public void Rewind() { play_time = 0f; }
        public void Sample() { }
        public bool IsPlaying(string name) => isPlaying && playing_name == name;
        // Only the component's own clip has a known length; other names play until stopped.
        public bool isPlaying => playing_name != null && (clip == null || clip.name != playing_name || clip.length <= 0f || wrapMode == WrapMode.Loop || play_time < clip.length);
        void IFrameTick.FrameTick() { if (playing_name != null) play_time += Time.deltaTime; }
    }

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
}
