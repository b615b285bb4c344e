/*
 * Gives other code the player's object through the Instance that Awake sets.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
    public static GameController Instance;
    /// <summary>The player's GameObject.</summary>
    public GameObject ply;

    void Awake() {
        Instance = this;
    }
}
