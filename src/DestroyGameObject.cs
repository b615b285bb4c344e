using UnityEngine;

public class DestroyGameObject : MonoBehaviour {
    /// <summary>A static man is never killed by vehicles.</summary>
    public bool isStaticMan;
}
