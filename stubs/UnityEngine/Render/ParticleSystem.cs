// Stand-in for UnityEngine.ParticleSystem and its modules (Unity engine): nothing is simulated or drawn; play state, module settings and the particle list (Emit/SetParticles/GetParticles) are held.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, Rectangle = 18 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemSortMode { None = 0, Distance = 1, OldestInFront = 2, YoungestInFront = 3 }
    public enum ParticleSystemAnimationMode { Grid = 0, Sprites = 1 }

    [Serializable]
    public struct MinMaxCurve
    {
        public ParticleSystemCurveMode mode;
        public float constantMin, constantMax, curveMultiplier;
        public AnimationCurve curveMin, curveMax;
        public MinMaxCurve(float constant) { this = default; mode = ParticleSystemCurveMode.Constant; constantMax = constant; curveMultiplier = 1f; }
        public MinMaxCurve(float min, float max) { this = default; mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
        public MinMaxCurve(float multiplier, AnimationCurve curve) { this = default; mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
        public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) { this = default; mode = ParticleSystemCurveMode.TwoCurves; curveMultiplier = multiplier; curveMin = min; curveMax = max; }
        public float constant { get => constantMax; set => constantMax = value; }
        public AnimationCurve curve { get => curveMax; set => curveMax = value; }
        public float Evaluate(float time) => Evaluate(time, 1f);
        public float Evaluate(float time, float lerpFactor) => mode switch
        {
            ParticleSystemCurveMode.Constant => constantMax,
            ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
            ParticleSystemCurveMode.Curve => (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier,
            _ => Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier
        };
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    [Serializable]
    public struct MinMaxGradient
    {
        public ParticleSystemGradientMode mode;
        public Color colorMin, colorMax;
        public Gradient gradientMin, gradientMax;
        public MinMaxGradient(Color color) { this = default; mode = ParticleSystemGradientMode.Color; colorMax = color; }
        public MinMaxGradient(Color min, Color max) { this = default; mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
        public MinMaxGradient(Gradient gradient) { this = default; mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
        public MinMaxGradient(Gradient min, Gradient max) { this = default; mode = ParticleSystemGradientMode.TwoGradients; gradientMin = min; gradientMax = max; }
        public Color color { get => colorMax; set => colorMax = value; }
        public Gradient gradient { get => gradientMax; set => gradientMax = value; }
        public Color Evaluate(float time) => Evaluate(time, 1f);
        public Color Evaluate(float time, float lerpFactor) => mode switch
        {
            ParticleSystemGradientMode.Color => colorMax,
            ParticleSystemGradientMode.TwoColors => Color.Lerp(colorMin, colorMax, lerpFactor),
            ParticleSystemGradientMode.Gradient or ParticleSystemGradientMode.RandomColor => gradientMax?.Evaluate(time) ?? Color.white,
            _ => Color.Lerp(gradientMin?.Evaluate(time) ?? Color.white, gradientMax?.Evaluate(time) ?? Color.white, lerpFactor)
        };
        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public ParticleSystemSortMode sortMode { get; set; }
        public float sortingFudge { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Vector3 pivot { get; set; }
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public bool allowRoll { get; set; } = true;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        internal sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f;
            public MinMaxCurve startLifetimeC = 5f, startSpeedC = 5f, startSizeC = 1f, startSizeX = 1f, startSizeY = 1f, startSizeZ = 1f, startRotationC, startDelayC, gravityModifierC;
            public MinMaxGradient startColor = Color.white;
            public bool loop = true, prewarm, playOnAwake = true, startSize3D, useUnscaledTime;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public Transform customSimulationSpace;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance;
            public List<Burst> bursts = new List<Burst>();
            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, radiusThickness = 1f, angle = 25f, arc = 360f, length = 5f;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one, boxThickness;
            public Sprite shapeSprite;
            public bool tsaEnabled;
            public ParticleSystemAnimationMode tsaMode;
            public List<Sprite> tsaSprites = new List<Sprite>();
            public int numTilesX = 1, numTilesY = 1, cycleCount = 1;
            public MinMaxCurve frameOverTime, startFrame;
        }
        internal readonly Settings s = new Settings();
        readonly List<Particle> particles = new List<Particle>();
        bool playing = true, paused;
        float t;

        public bool isPlaying => playing && !paused;
        public bool isEmitting => playing && !paused && s.emissionEnabled;
        public bool isStopped => !playing && !paused;
        public bool isPaused => paused;
        public int particleCount => particles.Count;
        public float time { get => t; set => t = value; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public bool proceduralSimulationSupported => true;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) { if (!p.playing) p.t = 0f; p.playing = true; p.paused = false; } }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Family(withChildren))
            {
                p.playing = false; p.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.particles.Clear();
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) if (p.playing) p.paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) p.particles.Clear(); }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Family(withChildren)) if (p.playing || p.particles.Count > 0) return true; return false; }
        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var p in Family(withChildren)) { p.t = restart ? t : p.t + t; p.playing = true; p.paused = true; }
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                Add(new Particle { position = s.simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero, startLifetime = s.startLifetimeC.Evaluate(0f), remainingLifetime = s.startLifetimeC.Evaluate(0f), startSize = s.startSizeC.Evaluate(0f), startColor = s.startColor.Evaluate(0f) });
        }
        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++)
            {
                var p = new Particle
                {
                    position = emitParams.positionSet ? emitParams.position : transform.position,
                    velocity = emitParams.velocity,
                    startLifetime = emitParams.startLifetimeSet ? emitParams.startLifetime : s.startLifetimeC.Evaluate(0f),
                    startSize = emitParams.startSizeSet ? emitParams.startSize : s.startSizeC.Evaluate(0f),
                    startColor = emitParams.startColorSet ? emitParams.startColor : (Color32)s.startColor.Evaluate(0f),
                    rotation = emitParams.rotation,
                };
                p.remainingLifetime = p.startLifetime;
                Add(p);
            }
        }
        void Add(Particle p) { if (particles.Count < s.maxParticles) particles.Add(p); }
        public void SetParticles(Particle[] ps) => SetParticles(ps, ps.Length, 0);
        public void SetParticles(Particle[] ps, int size) => SetParticles(ps, size, 0);
        public void SetParticles(Particle[] ps, int size, int offset)
        {
            particles.Clear();
            for (int i = 0; i < size && offset + i < ps.Length && i < s.maxParticles; i++) particles.Add(ps[offset + i]);
        }
        public void SetParticles(List<Particle> ps) => SetParticles(ps.ToArray());
        public int GetParticles(Particle[] ps) => GetParticles(ps, ps.Length, 0);
        public int GetParticles(Particle[] ps, int size) => GetParticles(ps, size, 0);
        public int GetParticles(Particle[] ps, int size, int offset)
        {
            int n = Math.Min(Math.Min(size, ps.Length), particles.Count - offset);
            for (int i = 0; i < n; i++) ps[i] = particles[offset + i];
            return Math.Max(n, 0);
        }
        public int GetParticles(List<Particle> ps) { ps.Clear(); ps.AddRange(particles); return particles.Count; }

        public struct Particle
        {
            public Vector3 position, velocity, angularVelocity3D, rotation3D, startSize3D, axisOfRotation, animatedVelocity, totalVelocity;
            public float remainingLifetime, startLifetime, rotation, angularVelocity;
            public uint randomSeed;
            public Color32 startColor;
            public float lifetime { get => remainingLifetime; set => remainingLifetime = value; }
            public float startSize { get => startSize3D.x; set => startSize3D = new Vector3(value, value, value); }
            public Color32 GetCurrentColor(ParticleSystem system) => startColor;
            public float GetCurrentSize(ParticleSystem system) => startSize;
            public Vector3 GetCurrentSize3D(ParticleSystem system) => startSize3D;
        }

        public struct EmitParams
        {
            internal bool positionSet, startLifetimeSet, startSizeSet, startColorSet;
            Vector3 pos; float life, size; Color32 col;
            public Vector3 velocity, angularVelocity3D, rotation3D, axisOfRotation, startSize3D;
            public float rotation, angularVelocity;
            public uint randomSeed;
            public bool applyShapeToPosition;
            public Vector3 position { get => pos; set { pos = value; positionSet = true; } }
            public float startLifetime { get => life; set { life = value; startLifetimeSet = true; } }
            public float startSize { get => size; set { size = value; startSizeSet = true; } }
            public Color32 startColor { get => col; set { col = value; startColorSet = true; } }
            public void ResetPosition() => positionSet = false;
            public void ResetStartLifetime() => startLifetimeSet = false;
            public void ResetStartSize() => startSizeSet = false;
            public void ResetStartColor() => startColorSet = false;
        }

        public struct Burst
        {
            public float time, probability, repeatInterval;
            public MinMaxCurve count;
            public int cycleCount;
            public Burst(float time, short count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
            public Burst(float time, MinMaxCurve count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
        }

        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(ParticleSystem p) { s = p.s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool prewarm { get => s.prewarm; set => s.prewarm = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public MinMaxCurve startDelay { get => s.startDelayC; set => s.startDelayC = value; }
            public MinMaxCurve startLifetime { get => s.startLifetimeC; set => s.startLifetimeC = value; }
            public float startLifetimeMultiplier { get => s.startLifetimeC.constant; set => s.startLifetimeC.constant = value; }
            public MinMaxCurve startSpeed { get => s.startSpeedC; set => s.startSpeedC = value; }
            public float startSpeedMultiplier { get => s.startSpeedC.constant; set => s.startSpeedC.constant = value; }
            public bool startSize3D { get => s.startSize3D; set => s.startSize3D = value; }
            public MinMaxCurve startSize { get => s.startSizeC; set => s.startSizeC = value; }
            public float startSizeMultiplier { get => s.startSizeC.constant; set => s.startSizeC.constant = value; }
            public MinMaxCurve startSizeX { get => s.startSizeX; set => s.startSizeX = value; }
            public MinMaxCurve startSizeY { get => s.startSizeY; set => s.startSizeY = value; }
            public MinMaxCurve startSizeZ { get => s.startSizeZ; set => s.startSizeZ = value; }
            public MinMaxCurve startRotation { get => s.startRotationC; set => s.startRotationC = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve gravityModifier { get => s.gravityModifierC; set => s.gravityModifierC = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public bool useUnscaledTime { get => s.useUnscaledTime; set => s.useUnscaledTime = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public Transform customSimulationSpace { get => s.customSimulationSpace; set => s.customSimulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => s.scalingMode; set => s.scalingMode = value; }
            public ParticleSystemStopAction stopAction { get => s.stopAction; set => s.stopAction = value; }
        }

        public struct EmissionModule
        {
            readonly Settings s;
            internal EmissionModule(ParticleSystem p) { s = p.s; }
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => s.rateOverTime.constant; set => s.rateOverTime.constant = value; }
            public MinMaxCurve rateOverDistance { get => s.rateOverDistance; set => s.rateOverDistance = value; }
            public int burstCount { get => s.bursts.Count; set { while (s.bursts.Count < value) s.bursts.Add(new Burst(0f, 30)); if (s.bursts.Count > value) s.bursts.RemoveRange(value, s.bursts.Count - value); } }
            public void SetBursts(Burst[] bursts) { s.bursts.Clear(); s.bursts.AddRange(bursts); }
            public void SetBursts(Burst[] bursts, int size) { s.bursts.Clear(); for (int i = 0; i < size; i++) s.bursts.Add(bursts[i]); }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, s.bursts.Count); for (int i = 0; i < n; i++) bursts[i] = s.bursts[i]; return n; }
            public void SetBurst(int index, Burst burst) => s.bursts[index] = burst;
            public Burst GetBurst(int index) => s.bursts[index];
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(ParticleSystem p) { s = p.s; }
            public bool enabled { get => s.shapeEnabled; set => s.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => s.shapeType; set => s.shapeType = value; }
            public float radius { get => s.radius; set => s.radius = value; }
            public float radiusThickness { get => s.radiusThickness; set => s.radiusThickness = value; }
            public float angle { get => s.angle; set => s.angle = value; }
            public float arc { get => s.arc; set => s.arc = value; }
            public float length { get => s.length; set => s.length = value; }
            public Vector3 position { get => s.shapePosition; set => s.shapePosition = value; }
            public Vector3 rotation { get => s.shapeRotation; set => s.shapeRotation = value; }
            public Vector3 scale { get => s.shapeScale; set => s.shapeScale = value; }
            public Vector3 boxThickness { get => s.boxThickness; set => s.boxThickness = value; }
            public Sprite sprite { get => s.shapeSprite; set => s.shapeSprite = value; }
        }

        public struct TextureSheetAnimationModule
        {
            readonly Settings s;
            internal TextureSheetAnimationModule(ParticleSystem p) { s = p.s; }
            public bool enabled { get => s.tsaEnabled; set => s.tsaEnabled = value; }
            public ParticleSystemAnimationMode mode { get => s.tsaMode; set => s.tsaMode = value; }
            public int numTilesX { get => s.numTilesX; set => s.numTilesX = value; }
            public int numTilesY { get => s.numTilesY; set => s.numTilesY = value; }
            public int cycleCount { get => s.cycleCount; set => s.cycleCount = value; }
            public MinMaxCurve frameOverTime { get => s.frameOverTime; set => s.frameOverTime = value; }
            public MinMaxCurve startFrame { get => s.startFrame; set => s.startFrame = value; }
            public int spriteCount => s.tsaSprites.Count;
            public void AddSprite(Sprite sprite) => s.tsaSprites.Add(sprite);
            public void RemoveSprite(int index) => s.tsaSprites.RemoveAt(index);
            public void SetSprite(int index, Sprite sprite) => s.tsaSprites[index] = sprite;
            public Sprite GetSprite(int index) => s.tsaSprites[index];
        }
    }
}
