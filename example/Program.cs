// The start: does the engine's part. It builds a scene in code, one character of each kind on the
// ground, runs frames, then sends the player's car into the Runner.
using System;
using System.Linq;
using HWRWeaponSystem;
using UnityEngine;
using UnityEngine.AI;
using CharacterAction = AICharacterControl.CharacterAction;

public static class Program
{
    public const float Frame = 0.1f;
    static GameObject blood, moneyBag;

    public static void Main()
    {
        UnityEngine.Random.InitState(7);
        BuildWorld();
        var people = Enum.GetValues<CharacterAction>()
            .Select((type, i) => AddCharacter(type, new Vector3(i * 6 - 21, 0, 10)).gameObject).ToList();
        AIContoller.manager.currentHumans = people.Count;
        for (int second = 1; second <= 10; second++)
        {
            Run(1f);
            Console.WriteLine($"{second,2}s: " + string.Join(" ", people.Select(p => p.name + p.transform.position)));
        }
        var runner = people.First(p => p.name == nameof(CharacterAction.Runner));
        runner.SendMessage("OnCollisionEnter", new Collision(AddCar("PlayerCar", VehicleStatus.Player, 10f)));
        Run(6f);
        Console.WriteLine("left: " + string.Join(", ", people.Where(p => p).Select(p => p.name)));
    }

    /// <summary>
    /// Empties the engine and builds what the characters rely on: the player at the origin, the
    /// GameController, the SoundManger, the AIContoller, the AchievementUpdater and the weapon pool.
    /// </summary>
    public static GameObject BuildWorld()
    {
        Engine.Clear();
        var player = new GameObject("Player") { tag = "Player" };
        new GameObject("GameController").AddComponent<GameController>().ply = player;
        var sound = new GameObject("SoundManger");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManger>().handsUpSound = new AudioClip { name = "handsUp" };
        new GameObject("AIContoller").AddComponent<AIContoller>();
        new GameObject("AchievementUpdater").AddComponent<AchievementUpdater>();
        new GameObject("WeaponSystem").AddComponent<WeaponSystem>();
        blood = Prefab("blood");
        moneyBag = Prefab("moneyBag");
        return player;
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>A character as its prefab would give it, standing at position; Start runs on the next frame.</summary>
    public static AICharacterControl AddCharacter(CharacterAction type, Vector3 position)
    {
        var body = new GameObject(type.ToString());
        var model = new GameObject("model");
        model.transform.SetParent(body.transform);
        body.transform.position = position;
        model.AddComponent<Rigidbody>().isKinematic = true;
        model.AddComponent<Collider>().enabled = false;
        var weaponObj = Prefab("weapon");
        weaponObj.transform.SetParent(model.transform);
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody>();
        body.AddComponent<CapsuleCollider>();
        body.AddComponent<AudioSource>();
        body.AddComponent<DestroyGameObject>();
        var ai = body.AddComponent<AICharacterControl>();
        ai.charaterAction = type;
        ai.playerRoot = model.transform;
        ai.deathSoundClips = new[] { new AudioClip { name = "scream" }, new AudioClip { name = "groan" } };
        ai.WeaponObj = weaponObj;
        ai.weapon = body.AddComponent<WeaponController>();
        ai.blood = blood;
        ai.moneyBag = moneyBag;
        var agent = body.GetComponent<NavMeshAgent>();
        if (type != CharacterAction.Fighter && type != CharacterAction.Runner) agent.stoppingDistance = 10;
        // The static guards stand with their agent off until they are set on the player.
        agent.enabled = type != CharacterAction.PoliceManStatic && type != CharacterAction.ShooterManStatic;
        return ai;
    }

    /// <summary>A car tagged Vehicle, driven as status says, moving at speed units/s; returns its collider.</summary>
    public static Collider AddCar(string name, VehicleStatus status, float speed)
    {
        var car = new GameObject(name) { tag = "Vehicle" };
        car.AddComponent<AIVehicle>().vehicleStatus = status;
        car.AddComponent<Rigidbody>().velocity = new Vector3(speed, 0, 0);
        return car.AddComponent<Collider>();
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / Frame); frame++) Engine.Step(Frame);
    }
}
