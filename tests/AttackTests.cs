/*
 * Checks how each kind of AICharacterControl reacts when fired on or set on the player: fleeing,
 * running up, switching to shooting, firing in range, hand fighting and stopping at game over.
 * Each test spawns characters, starts them with RunOnFire or activeEnemy, and advances time with
 * Program.Run in 0.1 s frames. It then reads the result from the agent, the animator bools, the
 * weapon object and the launch count. The SoundManger's AudioSource stands for the hands-up call.
 */
using UnityEngine;
using Xunit;
using CharacterAction = AICharacterControl.CharacterAction;

public class AttackTests : SceneTest
{
    /// <summary>
    /// This is looked up on each read rather than cached, so it always follows the SoundManger of
    /// the current scene.
    /// </summary>
    static AudioSource HandsUp => Object.FindObjectOfType<SoundManger>().GetComponent<AudioSource>();

    [Fact]
    public void ShotAtFighterFleesAndShooterSwitchesToShooting()
    {
        var fighter = Spawn(CharacterAction.Fighter);
        var shooter = Spawn(CharacterAction.Shooter);
        fighter.RunOnFire();
        shooter.RunOnFire();

        Assert.True(Anim(fighter, "RunOnfire"));
        // The value 6, against the agent's default of 3.5, shows the flee speed and is set at
        // once, before any frame runs.
        Assert.Equal(6, fighter.agent.speed);
        Assert.False(shooter.agent.hasPath);
        Assert.True(Anim(shooter, "isShooter"));
        // The shooter has no path right after RunOnFire; one frame later it must be heading for
        // the player.
        Program.Run(0.1f);
        Assert.Equal(player.position, shooter.agent.destination);
    }

    [Theory]
    [InlineData(CharacterAction.Shooter)]
    [InlineData(CharacterAction.PoliceMan)]
    public void AttackerRunsUpWithWeaponHiddenThenFacesAndFiresInRangeAndPoliceSayHandsUp(CharacterAction type)
    {
        var attacker = Spawn(type);
        attacker.RunOnFire();
        Program.Run(0.1f);
        // After one frame the attacker is still running up, so the weapon stays hidden and nothing
        // has been launched.
        Assert.False(attacker.WeaponObj.activeSelf);
        Assert.Equal(6, attacker.agent.speed);
        Assert.Equal(0, Shots(attacker));

        // Two more seconds must bring it within stoppingDistance, facing the player with the
        // weapon shown and at least one launch.
        Program.Run(2f);
        Assert.True(attacker.agent.remainingDistance <= attacker.agent.stoppingDistance);
        Assert.True(Faces(attacker));
        Assert.True(attacker.WeaponObj.activeSelf);
        Assert.True(Anim(attacker, "weaponOn"));
        Assert.True(Shots(attacker) > 0);
        // Only the police variant starts the hands-up clip; for Shooter it must stay silent.
        Assert.Equal(type == CharacterAction.PoliceMan, HandsUp.isPlaying);

        // Moving the player 60 units out along z takes it out of reach, so after one frame the
        // weapon is hidden again and the clip stopped.
        player.position = new Vector3(0, 0, 60);
        Program.Run(0.1f);
        Assert.False(attacker.WeaponObj.activeSelf);
        Assert.False(HandsUp.isPlaying);
    }

    [Theory]
    [InlineData(CharacterAction.ShooterManStatic)]
    [InlineData(CharacterAction.PoliceManStatic)]
    public void StaticGuardStandsUntilSetOnThePlayerThenOpensFireAndChases(CharacterAction type)
    {
        var guard = Spawn(type);
        // While activeEnemy is false the guard must stay at its spawn point with its agent off and
        // no shot fired.
        Program.Run(1f);
        Assert.Equal(new Vector3(0, 0, 20), guard.transform.position);
        Assert.False(guard.agent.enabled);
        Assert.Equal(0, Shots(guard));

        // Setting activeEnemy is the only trigger here; within one frame the agent must be on and
        // the guard facing the player and firing.
        guard.activeEnemy = true;
        Program.Run(0.1f);
        Assert.True(guard.agent.enabled);
        Assert.True(Faces(guard));
        Assert.True(Shots(guard) > 0);
        Program.Run(2f);
        Assert.True(guard.agent.remainingDistance <= guard.agent.stoppingDistance);
        Assert.Equal(type == CharacterAction.PoliceManStatic, HandsUp.isPlaying);
    }

    [Fact]
    public void HeliGunnerTurnsAndFiresWithoutMoving()
    {
        var heli = Spawn(CharacterAction.HeliEnemy);
        heli.activeEnemy = true;
        Program.Run(1f);

        Assert.True(Faces(heli));
        // At least 10 launches in 1 s means about one per 0.1 s frame, while the agent never gets
        // a path and the body stays put.
        Assert.True(Shots(heli) >= 10);
        Assert.False(heli.agent.hasPath);
        Assert.Equal(new Vector3(0, 0, 20), heli.transform.position);
    }

    [Fact]
    public void OnAVehicleNobodyFleesAndTheDeadIgnoreShots()
    {
        // The flag is set before spawning, so the runner keeps the default speed of 3.5 and never
        // gets RunOnfire.
        GlobalConstant.isOnVehicle = true;
        var runner = Spawn(CharacterAction.Runner);
        runner.RunOnFire();
        Assert.False(Anim(runner, "RunOnfire"));
        Assert.Equal(3.5f, runner.agent.speed);

        var shooter = Spawn(CharacterAction.Shooter);
        // An hp of 0 marks the shooter as dead, so RunOnFire must leave its path in place and not
        // set isShooter.
        shooter.GetComponent<StatusInGame>().hp = 0;
        shooter.RunOnFire();
        Assert.True(shooter.agent.hasPath);
        Assert.False(Anim(shooter, "isShooter"));
    }

    [Fact]
    public void WithinOneUnitAShooterFightsHandToHandWithTheWeaponHidden()
    {
        var shooter = Spawn(CharacterAction.Shooter);
        shooter.RunOnFire();
        // Half a unit along x is inside one unit, so the shooter must switch to a hand fight
        // instead of shooting.
        player.position = shooter.transform.position + new Vector3(0.5f, 0, 0);
        Program.Run(0.1f);

        Assert.True(Anim(shooter, "StartFight"));
        Assert.True(GlobalConstant.isEnemyFight);
        Assert.False(shooter.WeaponObj.activeSelf);
        Assert.Equal(0, Shots(shooter));
    }

    [Fact]
    public void OnGameOverShootersStopFiringAndGuardsGoBackToWandering()
    {
        var shooter = Spawn(CharacterAction.Shooter);
        var guard = Spawn(CharacterAction.ShooterManStatic);
        shooter.RunOnFire();
        guard.activeEnemy = true;
        // The 2.1 s gives the shooter time to reach range and the guard time to open fire before
        // game over is set.
        Program.Run(2.1f);
        GlobalConstant.isGameOver = true;
        Program.Run(0.1f);
        // The launch count is read one frame after game over; a second later it must be unchanged.
        int shots = Shots(shooter);
        Program.Run(1f);

        Assert.True(Anim(shooter, "onGameOver"));
        Assert.Equal(shots, Shots(shooter));
        Assert.True(Anim(guard, "onGameOver"));
        // A destination other than the player shows the guard has gone back to wandering.
        Assert.NotEqual(player.position, guard.agent.destination);
    }
}
