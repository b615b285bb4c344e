/*
 * Marks a vehicle as driven by the AI or by the player.
 */
using UnityEngine;

public enum VehicleStatus {
    AI,
    Player
}

public class AIVehicle : MonoBehaviour {
    public VehicleStatus vehicleStatus;
}
