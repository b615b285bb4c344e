/*
 * Holds a character's health, which starts at 100 on each object.
 */
using UnityEngine;

public class StatusInGame : MonoBehaviour {
    public int hp = 100;
}
