using UnityEngine;

// 3D frame animation; GameManager only keeps a field of this type.
public class FrameAnimtion3D : MonoBehaviour
{
}
