using System.Collections.Generic;
using System.IO;
using Mirror;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the game offers, played through its scripts in the level that the example's host builds
public class GameTests
{
    readonly StringWriter output = new();
    readonly PlayerMovement player;

    public GameTests()
    {
        System.Console.SetOut(output);
        Input.held.Clear();
        Application.hasQuit = false;
        Level.Register();
        SceneManager.LoadScene(1);
        player = GameObject.Find("LocalPlayer").GetComponent<PlayerMovement>();
    }

    static void run(int frames, params KeyCode[] keys)
    {
        Input.held.UnionWith(keys);
        for (int i = 0; i < frames; i++) Engine.Frame();
        Input.held.Clear();
    }

    // Space, once the interaction cooldown has passed
    static void press()
    {
        run(51);
        run(1, KeyCode.Space);
    }

    static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static void near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"{actual} is not near {expected}");

    string sounds => output.ToString();
    Transform view => player.transform.Find("Viewpoint");
    Zombie zombie => Engine.Find<Zombie>()[0];

    [Fact]
    public void PlayLoadsTheLevelWhileShowingProgress()
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
        Text loadText = find<Text>("LoadText");
        find<MenuScript>("Menu").PlayGame();
        var shown = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            Engine.Frame();
            shown.Add(loadText.text);
        }
        Assert.Contains("Loading... 49.5%", shown);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("LocalPlayer"));
    }

    [Fact]
    public void QuitLogsAndQuits()
    {
        SceneManager.LoadScene(0);
        find<MenuScript>("Menu").QuitGame();
        Assert.Contains("Quit", sounds);
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void TheLocalPlayerStartsAtItsSpawnSeenByTheCamera()
    {
        Assert.Equal(1, player.playerNumber);
        Assert.Same(view, Camera.main.GetComponent<CameraFollow>().target);
        Assert.Equal(new Vector3(0, 1, 0), player.currentRespawnPoint);
        Assert.Equal("", find<Text>("ReticuleText").text);
        Assert.Equal(165, find<SpriteRenderer>("Reticule").color.r);
        // the second player, on connection 1
        GameObject other = new GameObject("Player");
        new GameObject("Viewpoint").transform.parent = other.transform;
        other.AddComponent<NetworkIdentity>();
        PlayerMovement second = other.AddComponent<PlayerMovement>();
        NetworkServer.Spawn(other, new NetworkConnection(1));
        Assert.Equal(2, second.playerNumber);
    }

    [Fact]
    public void EachBodyFallsByItsOwnGravityWhichFlips()
    {
        player.transform.position = new Vector3(0, 4, 0);
        run(10);
        Assert.Equal(-2f, player.baseRb.velocity.y, 3);
        player.CmdFlipGravity();
        Assert.Equal(1f, player.gravityDir());
        run(10);
        Assert.Equal(0f, player.baseRb.velocity.y, 3);
    }

    [Fact]
    public void KeysWalkTurnLookAndJump()
    {
        run(2);
        run(10, KeyCode.W);
        Assert.True(player.transform.position.z > 0.3f);
        Assert.True(player.animator.GetBool("Walking"));
        run(10, KeyCode.LeftArrow);
        Assert.True(player.transform.forward.x < -0.5f);
        run(10, KeyCode.UpArrow);
        Assert.True(view.forward.y > 0.1f);
        run(1, KeyCode.LeftShift);
        run(5);
        Assert.True(player.transform.position.y > 1.5f);
        Assert.Contains("(sound) jump", sounds);
    }

    [Fact]
    public void KeysDoNothingInTheAirAndSidewaysIsMirroredUnderFlippedGravity()
    {
        player.transform.position = new Vector3(0, 3, 0);
        run(5, KeyCode.W);
        Assert.Equal(0f, player.transform.position.z);
        player.CmdFlipGravity();
        run(60);
        run(10, KeyCode.D);
        Assert.True(player.transform.position.x < -0.3f);
    }

    [Fact]
    public void TheCameraFollowsAndControlChangesPerspectiveOncePerCooldown()
    {
        run(51);
        Transform camera = Camera.main.transform;
        near(view.position, camera.position);
        run(10, KeyCode.LeftControl);
        near(view.position - view.forward * 4f + view.up * 1.5f, camera.position);
        run(45, KeyCode.LeftControl);
        near(view.position, camera.position);
    }

    [Fact]
    public void LookingAtAnInteractableHighlightsItAndShowsTheReticule()
    {
        Renderer panel = find<Renderer>("Switch");
        run(2);
        Assert.Equal("SwitchHighlighted", panel.material.name);
        Assert.Equal("Press [Space] To Interact", find<Text>("ReticuleText").text);
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        run(2);
        Assert.Equal("SwitchOff", panel.material.name);
        Assert.Equal("", find<Text>("ReticuleText").text);
    }

    [Fact]
    public void SpaceTogglesTheSwitch()
    {
        press();
        Assert.True(find<Switch>("Switch").isActive());
        Assert.Contains("(sound) click", sounds);
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        run(2);
        Assert.Equal("SwitchOn", find<Renderer>("Switch").material.name);
    }

    [Fact]
    public void SpacePicksUpTheKeyWhichGoesAlongUntilSpacePutsItDown()
    {
        Grabbable key = find<Grabbable>("Key");
        player.transform.position = new Vector3(0, 1, 3);
        press();
        Assert.Same(player, key.holder);
        run(15, KeyCode.D);
        near(view.position + view.forward * 1.5f, key.transform.position);
        press();
        Assert.Null(key.holder);
        run(50);
        Assert.True(key.transform.position.y < 0.5f);
    }

    [Fact]
    public void TheKeyTurnsItsKeyedSwitchOnForGood()
    {
        Grabbable key = find<Grabbable>("Key");
        player.transform.position = new Vector3(0, 1, 3);
        press();
        player.transform.position = new Vector3(1.5f, 1, 6.5f);
        run(2);
        Switch keyed = find<Switch>("KeyedSwitch");
        Assert.True(keyed.isActive());
        near(new Vector3(1.5f, 3.5f, 8), key.transform.position);
        press();
        Assert.True(keyed.isActive());
        Assert.Null(key.holder);
    }

    [Fact]
    public void TheDoorOpensWhileAllItsSwitchesAreOn()
    {
        SwitchTarget door = Engine.Find<SwitchTarget>()[0];
        find<Switch>("Switch").SetActive(true);
        run(1);
        Assert.True(door.model1.activeSelf);
        find<Switch>("KeyedSwitch").SetActive(true);
        run(1);
        Assert.False(door.model1.activeSelf);
        Assert.True(door.model2.activeSelf);
        find<Switch>("Switch").SetActive(false);
        run(1);
        Assert.True(door.model1.activeSelf);
        Assert.False(door.model2.activeSelf);
    }

    [Fact]
    public void SpaceOnAPortalTakesThePlayerToItsPartnerAndFlipsGravity()
    {
        player.transform.position = new Vector3(1.5f, 1, 9);
        press();
        near(new Vector3(0, 2, 21.5f), player.transform.position);
        Assert.True(player.transform.up.y < -0.99f);
        Assert.Equal(10f, player.gravity);
    }

    [Fact]
    public void ARespawnPointCatchesThePlayerBelowTheLevel()
    {
        player.transform.position = new Vector3(1.5f, 1, 6);
        run(1);
        Assert.Equal(new Vector3(1.5f, 1, 6), player.currentRespawnPoint);
        player.transform.position = new Vector3(0, -11, 0);
        run(1);
        Assert.Equal(new Vector3(1.5f, 1, 6), player.transform.position);
        Assert.Contains("(sound) death", sounds);
    }

    [Fact]
    public void TheZombiePatrolsTurningAtEachPointThenIdles()
    {
        run(100);
        near(new Vector3(-3, 1, 16), zombie.transform.position);
        run(180);
        Assert.Equal(0, zombie.currPatrolTarget);
        Vector3 reached = zombie.transform.position;
        Assert.True(reached.z > 19.4f);
        run(90);
        near(reached, zombie.transform.position);
        run(150);
        Assert.False(zombie.animator.GetBool("Walking"));
        Vector3 idle = zombie.transform.position;
        run(50);
        near(idle, zombie.transform.position);
        run(60);
        Assert.True(zombie.animator.GetBool("Walking"));
        Assert.True(zombie.transform.position.z < idle.z - 0.1f);
    }

    [Fact]
    public void TheZombieReactsChasesAndGivesUpBeyondItsRange()
    {
        zombie.setChaseTarget(player.gameObject);
        Assert.Contains("(sound) groan", sounds);
        Vector3 start = zombie.transform.position;
        run(90);
        near(start, zombie.transform.position);
        run(30);
        Assert.True(zombie.ZombieSound.isPlaying);
        Assert.True(zombie.transform.position.z < start.z - 0.5f);
        zombie.maxChaseDist = 5;
        run(1);
        Assert.False(zombie.ZombieSound.isPlaying);
        Vector3 gaveUp = zombie.transform.position;
        run(240);
        near(gaveUp, zombie.transform.position);
        run(60);
        Assert.True(Vector3.Distance(gaveUp, zombie.transform.position) > 0.5f);
    }

    [Fact]
    public void TheZombiePunchesThePlayerBackToItsRespawnPointThenStopsChasing()
    {
        zombie.setChaseTarget(player.gameObject);
        run(110);
        player.transform.position = zombie.transform.position + new Vector3(0.7f, 0, 0);
        run(15);
        near(new Vector3(0, 1, 0), player.transform.position);
        Assert.Contains("(sound) death", sounds);
        run(60);
        player.transform.position = new Vector3(4, 1, 5);
        run(10);
        Assert.True(Vector3.Distance(player.transform.position, zombie.GetComponent<NavMeshAgent>().destination) > 3);
    }

    [Fact]
    public void NetworkedTriggersWaitForTheGameManager()
    {
        GameObject manager = GameObject.Find("GameManager");
        manager.SetActive(false);
        var checkpoint = new GameObject("Checkpoint");
        checkpoint.transform.position = new Vector3(-2, 1, 2);
        checkpoint.AddComponent<Collider>().isTrigger = true;
        checkpoint.AddComponent<NetworkIdentity>();
        checkpoint.AddComponent<RespawnPoint>().priority = 5;
        NetworkServer.Spawn(checkpoint);
        player.transform.position = checkpoint.transform.position;
        run(2);
        Assert.Equal(new Vector3(0, 1, 0), player.currentRespawnPoint);
        manager.SetActive(true);
        player.transform.position = new Vector3(0, 1, 0);
        run(2);
        player.transform.position = checkpoint.transform.position;
        run(2);
        Assert.Equal(checkpoint.transform.position, player.currentRespawnPoint);
    }

    // the rules that these rest on

    [Fact]
    public void WhatNamesAnotherPlayerNeitherServesNorHurtsThisOne()
    {
        find<Switch>("Switch").targetIndex = 2;
        press();
        Assert.False(find<Switch>("Switch").isActive());
        Assert.Equal("SwitchOff", find<Renderer>("Switch").material.name);
        find<Portal>("PortalA").targetIndex = 2;
        player.transform.position = new Vector3(1.5f, 1, 9);
        press();
        Assert.Equal(-10f, player.gravity);
        zombie.targetIndex = 2;
        player.transform.position = zombie.transform.position + new Vector3(0.7f, 0, 0);
        run(20);
        Assert.True(player.transform.position.z > 10);
    }

    [Fact]
    public void AnotherItemLeavesTheKeyedSwitchOff()
    {
        Grabbable key = find<Grabbable>("Key");
        key.itemId = 2;
        player.transform.position = new Vector3(0, 1, 3);
        press();
        player.transform.position = new Vector3(1.5f, 1, 6.5f);
        run(2);
        Assert.False(find<Switch>("KeyedSwitch").isActive());
        Assert.Same(player, key.holder);
    }

    [Fact]
    public void APortalWithoutPartnerDoesNothing()
    {
        find<Portal>("PortalA").partnerPortal = null;
        player.transform.position = new Vector3(1.5f, 1, 9);
        press();
        near(new Vector3(1.5f, 1, 9), player.transform.position);
        Assert.Equal(-10f, player.gravity);
    }

    [Fact]
    public void ALowerPriorityRespawnPointIsPassedOver()
    {
        player.SetRespawnPoint(new Vector3(0, 1, 1), 2);
        player.transform.position = new Vector3(1.5f, 1, 6);
        run(1);
        Assert.Equal(new Vector3(0, 1, 1), player.currentRespawnPoint);
    }

    [Fact]
    public void SpaceOnNothingPlaysTheFailureSound()
    {
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        press();
        Assert.Contains("(sound) failure", sounds);
        Assert.DoesNotContain("(sound) interact", sounds);
    }
}
