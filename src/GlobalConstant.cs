/// <summary>
/// Game-wide state that the player, the characters and the police share.
/// </summary>
public static class GlobalConstant {
    public static bool policeManActive;
    public static bool hitWithCar;
    public static bool isAttack;
    public static bool isEnemyFight;
    public static bool isGameOver;
    public static bool isOnVehicle;
    public static int totalKill;
    /// <summary>The damage of one blow of the player's.</summary>
    public static int hitPower = 25;
}
