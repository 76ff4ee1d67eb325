// Stand-in for AmplifyColorEffect (Amplify Color camera effect, global namespace): holds the LUTs and blend amount; nothing is graded.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public float BlendAmount { get; set; }
    public Texture LutTexture { get; set; }
}
