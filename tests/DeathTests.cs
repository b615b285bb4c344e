/*
 * Checks what happens when characters are run over by cars or struck by the player. It covers who
 * dies, the blood and money bag that get spawned, the ragdoll switch, kill counts and how long
 * bodies last. Spawned looks for an object by name among active objects only, so the inactive
 * prefab of the same name is skipped and a destroyed copy drops out of Engine.Objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using CharacterAction = AICharacterControl.CharacterAction;

public class DeathTests : SceneTest
{
    /// <summary>
    /// SingleOrDefault throws if two active objects share the name, so at most one live blood or
    /// money bag may exist when this is called.
    /// </summary>
    static GameObject Spawned(string name) => Engine.Objects.SingleOrDefault(o => o.name == name && o.activeSelf);

    [Fact]
    public void PlayersFastCarKillsLeavesBloodForASecondAndRaisesThePolice()
    {
        var fighter = Spawn(CharacterAction.Fighter);
        RunOver(fighter, "PlayerCar", VehicleStatus.Player, 10f);

        // The player's fast car must kill outright and, unlike AI cars, set policeManActive.
        Assert.Equal(0, Hp(fighter));
        Assert.True(GlobalConstant.policeManActive);
        // The blood must appear at the position of the body's first child.
        Assert.Equal(fighter.transform.GetChild(0).position, Spawned("blood").transform.position);
        // One second later the blood must be gone, so its lifetime is no more than about one
        // second.
        Program.Run(1f);
        Assert.Null(Spawned("blood"));
    }

    [Fact]
    public void FighterHitFightsChasesThePlayerAndGivesUpAfter8Seconds()
    {
        // isAttack is set before the blow, because blows only hurt while the player attacks.
        GlobalConstant.isAttack = true;
        var fighter = Spawn(CharacterAction.Fighter);
        Blow(fighter);

        // One blow takes health from 100 to 75 with the default hitPower of 25.
        Assert.Equal(100 - GlobalConstant.hitPower, Hp(fighter));
        Assert.True(fighter.WeaponObj.activeSelf);
        Assert.True(Anim(fighter, "isAttack"));
        Assert.True(GlobalConstant.isEnemyFight);
        Program.Run(1f);
        Assert.Equal(player.position, fighter.agent.destination);
        // A z below the spawn line of 20 shows the fighter has moved toward the player.
        Assert.True(fighter.transform.position.z < 20);

        // 1 + 7.5 s passes the 8 s limit, after which the weapon is hidden, both flags are cleared
        // and the fighter walks elsewhere.
        Program.Run(7.5f);
        Assert.False(fighter.WeaponObj.activeSelf);
        Assert.False(Anim(fighter, "isAttack"));
        Assert.False(GlobalConstant.isEnemyFight);
        Assert.NotEqual(player.position, fighter.agent.destination);
    }

    [Fact]
    public void RunnerRunsAndShooterStopsToShootWhenHit()
    {
        GlobalConstant.isAttack = true;
        var runner = Spawn(CharacterAction.Runner);
        var shooter = Spawn(CharacterAction.Shooter);
        Blow(runner);
        Blow(shooter);

        Assert.True(Anim(runner, "isRun"));
        // The runner's speed of 7 when hit is above the 6 used for fleeing from fire.
        Assert.Equal(7, runner.agent.speed);
        Assert.False(shooter.agent.hasPath);
        Assert.True(Anim(shooter, "isShooter"));
        Assert.True(GlobalConstant.isEnemyFight);
    }

    [Fact]
    public void DeadPoliceManTurnsRagdollDropsMoneyCountsOnceAndIsGoneAfter5Seconds()
    {
        var police = Spawn(CharacterAction.PoliceManStatic);
        var body = police.gameObject;
        int humans = AIContoller.manager.currentHumans;
        RunOver(police, "car", VehicleStatus.AI, 10f);
        // Destroy calls are queued for the current time and carried out at the end of the next
        // Step, so one frame must run before the agent and controller read as null.
        Engine.Step(Program.Frame);

        Assert.False(police.playerRoot.GetComponent<Rigidbody>().isKinematic);
        Assert.True(police.playerRoot.GetComponent<Collider>().enabled);
        Assert.False(body.GetComponent<CapsuleCollider>().enabled);
        Assert.False(body.GetComponent<Animator>().enabled);
        Assert.Null(body.GetComponent<NavMeshAgent>());
        Assert.Null(body.GetComponent<AICharacterControl>());
        Assert.True(body.GetComponent<AudioSource>().isPlaying);
        Assert.Contains(body.GetComponent<AudioSource>().clip, police.deathSoundClips);
        Assert.Equal(body.transform.position, Spawned("moneyBag").transform.position);
        // The police kill must count exactly once, even after the extra frame.
        Assert.Equal(1, AchievementUpdater.Instance.Progress("kill 10 police man"));
        // At 4.5 s more the head count has already dropped by one but the body still exists; 0.5 s
        // later, at 5 s, it is destroyed and reads as false.
        Program.Run(4.5f);
        Assert.Equal(humans - 1, AIContoller.manager.currentHumans);
        Assert.True(body);
        Program.Run(0.5f);
        Assert.False(body);
    }

    /// <summary>
    /// Rows in order: a car at 4 units/s is too slow to kill; a static man survives a fast car; m1
    /// spares at 12 kills but kills at 11; a plain car kills even at 12.
    /// </summary>
    [Theory]
    [InlineData("car", 4f, false, 0, false)]
    [InlineData("car", 10f, true, 0, false)]
    [InlineData("m1", 10f, false, 12, false)]
    [InlineData("m1", 10f, false, 11, true)]
    [InlineData("car", 10f, false, 12, true)]
    public void CarKillsOnlyAboveWalkingSpeedNotStaticMenAndM1OnlyUpTo11Kills(string car, float speed, bool staticMan, int kills, bool dies)
    {
        // The kill total is set before spawning so that the run-over sees it.
        GlobalConstant.totalKill = kills;
        var runner = Spawn(CharacterAction.Runner);
        runner.GetComponent<DestroyGameObject>().isStaticMan = staticMan;
        RunOver(runner, car, VehicleStatus.AI, speed);

        Assert.Equal(dies ? 0 : 100, Hp(runner));
        // hitWithCar must be set only when m1 does the killing.
        Assert.Equal(dies && car == "m1", GlobalConstant.hitWithCar);
        // AI-driven cars never raise the police, unlike the player's car.
        Assert.False(GlobalConstant.policeManActive);
    }

    [Fact]
    public void BlowsHurtOnlyWhileThePlayerAttacksAndKillAtZero()
    {
        var runner = Spawn(CharacterAction.Runner);
        Blow(runner);
        // Without isAttack the blow does nothing, so health stays at 100.
        Assert.Equal(100, Hp(runner));

        GlobalConstant.isAttack = true;
        GlobalConstant.isEnemyFight = true;
        // Health equal to one blow means the next blow brings it to 0 (25 - 25).
        runner.GetComponent<StatusInGame>().hp = GlobalConstant.hitPower;
        Blow(runner);
        Engine.Step(Program.Frame);
        // A kill must clear isEnemyFight, which was set true beforehand.
        Assert.False(GlobalConstant.isEnemyFight);
        Assert.Null(runner.GetComponent<NavMeshAgent>());
    }
}
