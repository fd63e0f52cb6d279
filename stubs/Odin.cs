// Stand-in for the Odin Inspector add-on (Sirenix) and the DebugExtension drawing helpers: the
// editor-only parts, which do nothing here.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class OdinSerializeAttribute : System.Attribute
    {
    }
}

public static class DebugExtension
{
    public static void DrawBoxCastBox(Vector3 origin, Vector3 halfExtents, Quaternion orientation, Vector3 direction, float distance, Color color)
    {
    }

    public static void DrawBoxCastOnHit(Vector3 origin, Vector3 halfExtents, Quaternion orientation, Vector3 direction, float hitInfoDistance, Color color)
    {
    }

    public static void DebugWireSphere(Vector3 position, Color color, float radius = 1)
    {
    }
}
