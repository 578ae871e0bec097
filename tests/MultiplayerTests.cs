// Multiplayer (issue 9) over the Photon stand-in, from the start: the job, then the rules of the
// car's stream and of matchmaking. A second player comes in through the stand-in's hooks.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MultiplayerTests
{
    // From the start to the game scene asking for a connection (the connection panel up).
    static Gameplay Connecting()
    {
        Host.Start(Directory.CreateTempSubdirectory("mp").FullName);
        PhotonNetwork.ResetStandIn();
        return Play();
    }

    static Gameplay Play()
    {
        Host.Do("garage Normal Multiplayer");
        // Clicked without the frames a press runs for the scene load, so the connection is caught on its way.
        GameObject.Find("PlayButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        return WaitForConnection();
    }

    static Gameplay WaitForConnection()
    {
        for (int i = 0; i < 30 && PhotonNetwork.connectionState == ConnectionState.Disconnected; i++) Engine.Step();
        return Object.FindObjectOfType<Gameplay>();
    }

    static Car Remote(string prefab, Vector3 position)
    {
        PhotonPlayer other = PhotonNetwork.AddRemotePlayer("Other");
        return PhotonNetwork.InstantiateRemote(other, "Game/Cars/" + prefab, position, Quaternion.identity).GetComponent<Car>();
    }

    static object[] Pose(Vector3 position, Vector3 velocity, float throttle, float brake, float steer, float handbrake)
    {
        return new object[] { position, Quaternion.identity, velocity, throttle, brake, steer, handbrake };
    }

    [Fact]
    public void Multiplayer_ConnectsSpawnsTestsNetworkMeetsOthersPausesLeavesAndExits()
    {
        Gameplay gameplay = Connecting();
        Assert.Contains("Canvas/ConnectionLoadingPanel", Host.Screen());
        Host.Do("run 1");
        Car car = gameplay.playerCar;
        Assert.True(PhotonNetwork.inRoom);
        Assert.False(gameplay.connectionLoadingPanel.gameObject.activeSelf);
        Assert.Equal("PlayerCar_Hatchback", car.name);
        Assert.True(car.photonView.isMine);
        Assert.True(gameplay.radar.gameObject.activeSelf);

        // The network test AI drives the car onto the ring road, then the input has it back.
        Assert.Equal("", Host.Do("press SwitchTestNetworkButton"));
        Assert.False(gameplay.input.enabled);
        Host.Do("run 12");
        Vector3 p = car.transform.position;
        Assert.InRange(Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.z)), 115f, 125f);
        Assert.True(car.speed > 5);
        Host.Do("press SwitchTestNetworkButton");
        Assert.True(gameplay.input.enabled && !car.ntTestAI.enabled && !car.agent.gameObject.activeSelf);

        // Another player's car arrives and follows what it streams.
        Car remote = Remote("Coupe", new Vector3(0, 0.4f, -100));
        Assert.Equal("Coupe", remote.name);
        Assert.False(remote.photonView.isMine || remote.mapMarker.isPlayer || remote.policeAI.enabled || remote.ntTestAI.enabled);
        Assert.NotNull(remote.mapMarker.marker);
        Assert.NotNull(remote.radarMarker);
        PhotonNetwork.ReceiveStream(remote.photonView, Pose(new Vector3(10, 0.4f, -100), Vector3.zero, 1, 0, -0.5f, 0));
        Host.Do("run 1");
        Assert.True(remote.transform.position.x > 5);
        Assert.Equal(-0.5f, remote.controller.steerInput);

        // Pausing tells the others; the game resumes by itself after 15 real seconds.
        Host.Do("press PauseButton");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(car.photonView.viewID + ":PausedRPC(True)", PhotonNetwork.sentRPCs.Last());
        PhotonNetwork.ReceiveRPC(remote.photonView, "PausedRPC", true);
        Assert.False(remote.gameObject.activeSelf);
        Host.Do("run 14.9");
        Assert.Equal(0, Time.timeScale);
        Host.Do("run 0.2");
        Assert.Equal(1, Time.timeScale);
        Assert.False(gameplay.gameManager.pausePanel.activeSelf);
        Assert.Equal(car.photonView.viewID + ":PausedRPC(False)", PhotonNetwork.sentRPCs.Last());

        // Sent to the background the app leaves the room; Try again reloads the scene, whose
        // connection fails this time: the panel goes and nothing is spawned.
        Host.Do("pause");
        Host.Do("resume");
        Host.Do("step");
        Assert.Contains("You left the room", Host.Screen());
        PhotonNetwork.connectFails = true;
        Host.Do("press TryAgainButton");
        gameplay = WaitForConnection();
        Host.Do("run 1");
        Assert.Null(gameplay.playerCar);
        Assert.False(gameplay.connectionLoadingPanel.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<Car>());

        // Exit from the pause menu and Cancel connection disconnect and go to the menu.
        PhotonNetwork.connectFails = false;
        Host.Do("play Multiplayer");
        Host.Do("run 1");
        Assert.True(PhotonNetwork.inRoom);
        Host.Do("press PauseButton");
        Host.Do("press ExitButton");
        Host.Settle();
        Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
        Assert.Contains("scene MenuScene", Host.Screen());
        Play();
        Assert.Equal("", Host.Do("press CancelConnectionButton"));
        Host.Settle();
        Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
        Assert.Contains("scene MenuScene", Host.Screen());
    }

    [Fact]
    public void Stream_ReadsBackInTheOrderAndValuesWritten()
    {
        Connecting();
        Host.Do("run 1");
        Car car = Object.FindObjectOfType<Gameplay>().playerCar;
        car.transform.position = new Vector3(1, 0.4f, 2);
        car.transform.rotation = Quaternion.Euler(0, 30, 0);
        car.controller.cachedRigidbody.velocity = new Vector3(3, 0, 4);
        car.controller.throttleInput = 0.9f;
        car.controller.brakeInput = 0.2f;
        car.controller.steerInput = -0.3f;
        car.controller.handbrakeInput = 0.4f;
        object[] written = PhotonNetwork.WriteStream(car.photonView);
        Assert.Equal(new object[] { new Vector3(1, 0.4f, 2), Quaternion.Euler(0, 30, 0), new Vector3(3, 0, 4), 0.9f, 0.2f, -0.3f, 0.4f }, written);

        Car remote = Remote("Sedan", Vector3.zero);
        PhotonNetwork.ReceiveStream(remote.photonView, written);
        Assert.Equal(new Vector3(3, 0, 4), remote.controller.cachedRigidbody.velocity);
        Host.Do("step");
        var c = remote.controller;
        Assert.Equal(new[] { 0.9f, 0.2f, -0.3f, 0.4f }, new[] { c.throttleInput, c.brakeInput, c.steerInput, c.handbrakeInput });
    }

    [Fact]
    public void RemoteCar_EasesTowardPositionPredictedFromItsVelocity()
    {
        Connecting();
        Host.Do("run 1");
        Car remote = Remote("Sedan", new Vector3(0, 0.4f, -100));
        Vector3 position = new Vector3(20, 0.4f, -100), velocity = new Vector3(0, 0, 10);
        PhotonNetwork.ReceiveStream(remote.photonView, Pose(position, velocity, 0, 0, 0, 0));
        float sent = Time.time;
        Host.Do("step");
        Assert.InRange(remote.transform.position.x, 0.1f, 4f);
        Host.Do("run 2");
        Vector3 predicted = position + velocity * (Time.time - sent);
        Assert.True(Vector3.Distance(remote.transform.position, predicted) < 1, remote.transform.position + " vs " + predicted);
    }

    [Fact]
    public void RandomJoin_WithNoOpenRoom_CreatesOneAndJoinsIt()
    {
        Gameplay gameplay = Connecting();
        var joined = new System.Collections.Generic.List<bool>();
        gameplay.photonManager.onLocalJoinedRoom += joined.Add;
        Host.Do("run 1");
        Assert.Equal(new[] { true }, joined);
        Assert.True(PhotonNetwork.inRoom);
        Assert.NotNull(gameplay.playerCar);
    }
}
