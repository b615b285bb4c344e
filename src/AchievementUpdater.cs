/*
 * Keeps an in-memory count for each achievement name, reached through the Instance that Awake
 * sets; a name never added reads as 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementUpdater : MonoBehaviour {
    public static AchievementUpdater Instance;
    readonly Dictionary<string, int> progress = new Dictionary<string, int> ();

    void Awake() {
        Instance = this;
    }

    public void Add(string achievement, int amount) {
        progress[achievement] = Progress (achievement) + amount;
    }

    public int Progress(string achievement) {
        return progress.TryGetValue (achievement, out int count) ? count : 0;
    }
}
