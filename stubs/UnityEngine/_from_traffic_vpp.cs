// Stand-in for Unity's UnityEngine Rigidbody, Collider, WheelCollider, AudioSource, AudioClip,
// Animator, Animation, Shader and PhysicMaterial: the bare declarations the iTS traffic and Vehicle
// Physics stand-ins name in their fields (from the traffic-vpp branch; to be reconciled with the full ones).
namespace UnityEngine
{
    public class Rigidbody : Component { }

    public class Collider : Component { }

    public class WheelCollider : Collider { }

    public class AudioSource : Behaviour { }

    public class AudioClip : Object { }

    public class Animator : Behaviour { }

    public class Animation : Behaviour { }

    public class Shader : Object { }

    public class PhysicMaterial : Object { }
}
