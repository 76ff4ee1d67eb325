using UnityEngine;

//Fragment가 아닌 FragDef를 쓰는 이유는 Fragment 이름으로 된 애들이 몇 개 있어서이다.
public class FragDef : MonoBehaviour
{
}
