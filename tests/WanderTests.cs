/*
 * Spawns a runner 20 units from the player and checks that it walks to a ground point 0.1 to 200
 * units away, reaching it before it picks another.
 */
using UnityEngine;
using Xunit;
using CharacterAction = AICharacterControl.CharacterAction;

public class WanderTests : SceneTest
{
    [Fact]
    public void RunnerWalksToAGroundPointWithin200AndThenPicksAnother()
    {
        var start = new Vector3(0, 0, 20);
        var runner = Spawn(CharacterAction.Runner);
        var first = runner.agent.destination;
        Assert.True(runner.agent.hasPath);
        Assert.Equal(0, first.y);
        Assert.InRange(Vector3.Distance(first, start), 0.1f, 200);

        // Capped at 1000 frames so that a runner that never picks again fails the next assertion
        // instead of looping forever.
        for (int frame = 0; frame < 1000 && runner.agent.destination.Equals(first); frame++) Engine.Step(Program.Frame);

        Assert.NotEqual(first, runner.agent.destination);
        Assert.Equal(first, runner.transform.position);
    }
}
