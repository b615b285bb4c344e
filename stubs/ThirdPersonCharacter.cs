// A small stand-in for the outside ThirdPersonCharacter package: it only turns the body to face
// the way it is told to move; the NavMeshAgent moves the body.
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour
{
    public void Move(Vector3 move, bool crouch, bool jump)
    {
        if (move.magnitude > 0) transform.rotation = Quaternion.LookRotation(move);
    }
}
