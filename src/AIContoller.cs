using UnityEngine;

public class AIContoller : MonoBehaviour {
    public static AIContoller manager;
    /// <summary>The number of live humans.</summary>
    public int currentHumans;

    void Awake() {
        manager = this;
    }
}
