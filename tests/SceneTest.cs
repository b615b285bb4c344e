using HWRWeaponSystem;
using UnityEngine;
using Xunit;
using CharacterAction = AICharacterControl.CharacterAction;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts in a new example scene, with the game's shared state as at the start of a game.</summary>
public abstract class SceneTest
{
    protected readonly Transform player;

    protected SceneTest()
    {
        GlobalConstant.policeManActive = GlobalConstant.hitWithCar = GlobalConstant.isAttack = false;
        GlobalConstant.isEnemyFight = GlobalConstant.isGameOver = GlobalConstant.isOnVehicle = false;
        GlobalConstant.totalKill = 0;
        UnityEngine.Random.InitState(1);
        player = Program.BuildWorld().transform;
    }

    /// <summary>A character of the example's making, 20 units from the player, started by one frame.</summary>
    protected static AICharacterControl Spawn(CharacterAction type)
    {
        var ai = Program.AddCharacter(type, new Vector3(0, 0, 20));
        AIContoller.manager.currentHumans++;
        Engine.Step(Program.Frame);
        return ai;
    }

    protected static void Blow(AICharacterControl ai)
    {
        var fist = new GameObject("fist") { tag = "fightingOrgan" };
        ai.gameObject.SendMessage("OnTriggerEnter", fist.AddComponent<Collider>());
    }

    protected static void RunOver(AICharacterControl ai, string car, VehicleStatus status, float speed) =>
        ai.gameObject.SendMessage("OnCollisionEnter", new Collision(Program.AddCar(car, status, speed)));

    protected static bool Anim(AICharacterControl ai, string parameter) => ai.GetComponent<Animator>().GetBool(parameter);

    protected static int Shots(AICharacterControl ai) => ai.GetComponent<WeaponController>().Launches(0);

    protected static int Hp(AICharacterControl ai) => ai.GetComponent<StatusInGame>().hp;

    protected bool Faces(AICharacterControl ai) =>
        Vector3.Dot(ai.transform.forward, (player.position - ai.transform.position).normalized) > 0.99f;
}
