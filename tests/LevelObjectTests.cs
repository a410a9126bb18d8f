/*
 * Exercises objects placed in level 0 through enter, exit and input commands: teleports, the UFO
 * and its gravity-reversing beam, and the robot's walking, weapons and ice. Each test starts from
 * Play.ToLevel. Timed effects are checked once just before and once just after their threshold, so
 * each pair of waits brackets a delay.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class LevelObjectTests
{
    [Fact]
    public void TeleportsMoveTheTaggedCarOncePerEntry()
    {
        Game game = Play.ToLevel();
        game.Command("enter Teleport");
        Assert.Equal(new Vector3(100, 1, 0), Play.Car.transform.position);
        Play.Car.transform.position = Vector3.zero;
        // A second entry with no exit in between leaves the car where it was put, so a teleport
        // fires once per entry.
        game.Command("enter Teleport");
        Assert.Equal(Vector3.zero, Play.Car.transform.position);
        game.Command("exit Teleport");
        Vector3 robot = GameObject.Find("Robot").transform.position;
        // The robot entering keeps its x, because only the tagged car is teleported.
        game.Command("enter Teleport Robot");
        Assert.Equal(robot.x, GameObject.Find("Robot").transform.position.x);

        // The mega teleport removes the car and, a moment later, a new car appears at (-100, 1,
        // 0).
        game.Command("enter MegaSuperTeleport ColliderFL");
        Assert.Null(Play.Car);
        game.Command("wait 0.1");
        Assert.Equal(new Vector3(-100, 1, 0), Play.Car.transform.position);
    }

    [Fact]
    public void UfoChasesThenLiftsTheCarWithReversedGravity()
    {
        Game game = Play.ToLevel();
        GameObject ufo = GameObject.Find("UFO");
        UFOFollowPlayer follow = ufo.GetComponent<UFOFollowPlayer>();
        Material beam = GameObject.Find("Beam").GetComponent<Renderer>().material;
        Vector3 start = ufo.transform.position;
        game.Command("wait 1");
        Assert.NotEqual(start, ufo.transform.position);
        Assert.Equal(FlyType.Free, follow.CurType);

        // After twenty seconds of free flight the UFO switches to following, and its beam turns
        // red.
        game.Command("wait 20");
        Assert.Equal(FlyType.Follow, follow.CurType);
        Assert.Equal("BeamRed", GameObject.Find("Beam").GetComponent<Renderer>().material.name);
        game.Command("enter Beam");
        // Right after the car enters, gravity's y is +9.81 (pointing up). Between 3.9 and 4.1
        // seconds it returns to -9.81 and the UFO turns to AfterCatched.
        Assert.Equal(9.81f, Physics.gravity.y);
        game.Command("wait 3.9");
        Assert.Equal(9.81f, Physics.gravity.y);
        game.Command("wait 0.2");
        Assert.Equal(-9.81f, Physics.gravity.y);
        Assert.Equal(FlyType.AfterCatched, follow.CurType);
        // The beam stays red for about five seconds after the catch. Between 4.8 and 5.1 seconds
        // it turns blue and the UFO is free again.
        game.Command("wait 4.8");
        Assert.Equal("BeamRed", GameObject.Find("Beam").GetComponent<Renderer>().material.name);
        game.Command("wait 0.3");
        Assert.Equal("BeamBlue", GameObject.Find("Beam").GetComponent<Renderer>().material.name);
        Assert.Equal(FlyType.Free, follow.CurType);
    }

    [Fact]
    public void LeavingTheBeamEndsTheLiftASecondLater()
    {
        Game game = Play.ToLevel();
        UFOFollowPlayer follow = GameObject.Find("UFO").GetComponent<UFOFollowPlayer>();
        game.Command("wait 20.1");
        game.Command("enter Beam");
        // Leaving the beam at once shortens the lift, and gravity returns between 0.9 and 1.1
        // seconds instead of after about four.
        game.Command("exit Beam");
        game.Command("wait 0.9");
        Assert.Equal(9.81f, Physics.gravity.y);
        game.Command("wait 0.2");
        Assert.Equal(-9.81f, Physics.gravity.y);
        Assert.Equal(FlyType.AfterCatched, follow.CurType);
    }

    [Fact]
    public void RobotWalksTurnsJumpsSwitchesWeaponsAndFreezesOnIce()
    {
        Game game = Play.ToLevel();
        GameObject robot = GameObject.Find("Robot");
        PlayerMove move = robot.GetComponent<PlayerMove>();
        game.Command("input VerticalJoystick 1");
        game.Command("wait 1");
        Assert.True(robot.transform.position.z > -45);
        Assert.Equal(0, robot.transform.position.y, 3);
        game.Command("input VerticalJoystick 0");
        game.Command("input HorizontalJoystick 1");
        game.Command("wait 0.5");
        Assert.InRange(robot.transform.forward.x, 0.75f, 0.87f);
        game.Command("input HorizontalJoystick 0");

        game.Command("input Jump 1");
        game.Command("wait 0.1");
        game.Command("input Jump 0");
        Assert.True(robot.transform.position.y > 0.3f);

        game.Command("input Rifle 1");
        Assert.Equal(1, move.mode);
        Assert.True(GameObject.Find("weapon") != null && GameObject.Find("sword") == null);
        game.Command("input Rifle 0");
        // Rifle gives mode 1. Knife together with FIRE gives mode 0 and speed 2, and the sword
        // replaces the weapon.
        game.Command("input Knife 1");
        game.Command("input FIRE 1");
        Assert.Equal(0, move.mode);
        Assert.True(GameObject.Find("sword") != null && GameObject.Find("weapon") == null);
        Assert.Equal(2, move.speed);
        game.Command("input Knife 0");
        game.Command("input FIRE 0");

        game.Command("wait 1");
        // Touching ice freezes the robot: holding forward moves it not at all for 1.8 seconds, but
        // it is moving again by 2.3 seconds.
        game.Command("enter Ice Robot");
        game.Command("exit Ice Robot");
        Vector3 frozen = robot.transform.position;
        game.Command("input VerticalJoystick 1");
        game.Command("wait 1.8");
        Assert.Equal(frozen, robot.transform.position);
        game.Command("wait 0.5");
        Assert.NotEqual(frozen, robot.transform.position);
        game.Command("input VerticalJoystick 0");
    }

    [Fact]
    public void SelectedPlayerGivesTheRobotsTag()
    {
        Game game = Play.ToLevel();
        // The selected player is read when the level reloads, so the level is restarted after
        // setting it; player 2 gives the tag Robot_corvette_.
        PlayerPrefs.SetInt("selectedPlayer", 2);
        game.Command("key Escape");
        game.Command("click RestartButton");
        game.Command("wait 1.5");
        Assert.Equal("Robot_corvette_", GameObject.Find("Robot").GetComponent<PlayerMove>().Player_tag);
    }
}
