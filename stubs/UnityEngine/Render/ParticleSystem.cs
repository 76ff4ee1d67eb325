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

    /// <summary>
    /// Holds no settings of its own; the render mode, sort mode and other options Unity's
    /// ParticleSystemRenderer exposes are absent in this stub.
    /// </summary>
    public class ParticleSystemRenderer : Renderer
    {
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
            public MinMaxCurve rateOverTime = 10f, rateOverDistance;
            public float radius = 1f, radiusThickness = 1f, angle = 25f, arc = 360f, length = 5f;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one, boxThickness;
            public Sprite shapeSprite;
            public ParticleSystemAnimationMode tsaMode;
            public List<Sprite> tsaSprites = new List<Sprite>();
        }
        internal readonly Settings s = new Settings();
        readonly List<Particle> particles = new List<Particle>();
        bool playing = true, paused;
        float t;
        /// <summary>
        /// Only Play resets this and the setter changes it. It never advances because nothing is
        /// simulated, whereas in Unity it counts up while the system plays.
        /// </summary>
        public float time { get => t; set => t = value; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        /// <summary>
        /// Time restarts at zero only for a system that was stopped. Nothing is emitted on its own,
        /// unlike Unity, which emits over time from the emission rate and bursts; particles appear
        /// only through Emit or SetParticles.
        /// </summary>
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
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) p.particles.Clear(); }

        /// <summary>
        /// Unlike Unity, there is no shape and no randomness. Every particle sits at the origin in
        /// local space, or at the transform's position in world space. Velocity stays zero because
        /// start speed is ignored, and start values are taken at time 0 with the max side of a
        /// two-value range.
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                Add(new Particle { position = s.simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero, startLifetime = s.startLifetimeC.Evaluate(0f), remainingLifetime = s.startLifetimeC.Evaluate(0f), startSize = s.startSizeC.Evaluate(0f), startColor = s.startColor.Evaluate(0f) });
        }
        /// <summary>
        /// Unlike Unity, applyShapeToPosition, startSize3D, rotation3D, angularVelocity,
        /// angularVelocity3D and axisOfRotation are ignored. Only the position, lifetime, size,
        /// colour, velocity and rotation set here reach the particle.
        /// </summary>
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
        public void SetParticles(Particle[] ps, int size) => SetParticles(ps, size, 0);
        public void SetParticles(Particle[] ps, int size, int offset)
        {
            particles.Clear();
            for (int i = 0; i < size && offset + i < ps.Length && i < s.maxParticles; i++) particles.Add(ps[offset + i]);
        }

        public struct Particle
        {
            public Vector3 position, velocity, angularVelocity3D, rotation3D, startSize3D, axisOfRotation, animatedVelocity, totalVelocity;
            public float remainingLifetime, startLifetime, rotation, angularVelocity;
            public Color32 startColor;
            public float startSize { get => startSize3D.x; set => startSize3D = new Vector3(value, value, value); }
        }

        public struct EmitParams
        {
            internal bool positionSet, startLifetimeSet, startSizeSet, startColorSet;
            Vector3 pos; float life, size; Color32 col;
            public Vector3 velocity, angularVelocity3D, rotation3D, axisOfRotation, startSize3D;
            public float rotation, angularVelocity;
            public bool applyShapeToPosition;
            public Vector3 position { get => pos; set { pos = value; positionSet = true; } }
            public float startLifetime { get => life; set { life = value; startLifetimeSet = true; } }
            public float startSize { get => size; set { size = value; startSizeSet = true; } }
            public Color32 startColor { get => col; set { col = value; startColorSet = true; } }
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
            public bool loop { get => s.loop; set => s.loop = value; }
            public MinMaxCurve startLifetime { get => s.startLifetimeC; set => s.startLifetimeC = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly Settings s;
            internal EmissionModule(ParticleSystem p) { s = p.s; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(ParticleSystem p) { s = p.s; }
            public float radius { get => s.radius; set => s.radius = value; }
            public float angle { get => s.angle; set => s.angle = value; }
            public float arc { get => s.arc; set => s.arc = value; }
            public Vector3 scale { get => s.shapeScale; set => s.shapeScale = value; }
            public Sprite sprite { get => s.shapeSprite; set => s.shapeSprite = value; }
        }

        public struct TextureSheetAnimationModule
        {
            readonly Settings s;
            internal TextureSheetAnimationModule(ParticleSystem p) { s = p.s; }
            public ParticleSystemAnimationMode mode { get => s.tsaMode; set => s.tsaMode = value; }
            public int spriteCount => s.tsaSprites.Count;
            public void AddSprite(Sprite sprite) => s.tsaSprites.Add(sprite);
            public void RemoveSprite(int index) => s.tsaSprites.RemoveAt(index);
        }
    }
}
