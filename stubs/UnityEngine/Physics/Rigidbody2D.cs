// Stand-in for UnityEngine.Rigidbody2D (Unity engine): holds a body's state; MovePosition moves the transform; no forces.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
    }
}
