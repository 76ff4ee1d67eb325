// Stand-in for SoftMasking.SoftMask (Soft Mask for uGUI): holds the mask sprite; nothing is masked.
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking
{
    public class SoftMask : UIBehaviour
    {
        public Sprite sprite { get; set; }
    }
}
