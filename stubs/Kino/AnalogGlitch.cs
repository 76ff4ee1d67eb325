// Stand-in for Kino.AnalogGlitch (KinoGlitch image effect): holds its four settings; nothing is drawn.
using UnityEngine;

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour
    {
        public float scanLineJitter { get; set; }
        public float verticalJump { get; set; }
        public float horizontalShake { get; set; }
        public float colorDrift { get; set; }
    }
}
