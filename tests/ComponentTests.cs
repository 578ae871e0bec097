// Scene components and helpers no other code calls (issue 12), each placed on objects as a scene holds it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EVP;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ComponentTests
{
    /// <summary>
    /// Two timers fire on pool threads during a 100 ms sleep, yet nothing is recorded until
    /// Engine.Step, so their callbacks are queued and run on the test thread inside the update. The
    /// interval keeps ticking after a scene load and stops for good after Timer.Stop.
    /// </summary>
    [Fact]
    public void Timer_RunsThreadCallbacksInUpdate_KeptOverSceneLoads_StopEndsInterval()
    {
        // Each run gets its own empty temp directory as the host's data path, so no earlier run's
        // saved state leaks in.
        Host.Start(Directory.CreateTempSubdirectory("comp").FullName);
        // The timers' callbacks need a free pool thread, and this test holds one while it sleeps.
        ThreadPool.GetMinThreads(out int workers, out int ports);
        // The floor is raised to at least 8 workers so a timer thread can start at once instead of
        // waiting for the pool to grow.
        ThreadPool.SetMinThreads(Math.Max(workers, 8), ports);
        // The test thread's id is kept so every recorded callback can be checked against it.
        int main = Environment.CurrentManagedThreadId, ticks = 0;
        var threads = new List<int>();
        Timer.Timeout(() => threads.Add(Environment.CurrentManagedThreadId), 10);
        // The returned id is what Timer.Stop takes later.
        int interval = Timer.Interval(() => { ticks++; threads.Add(Environment.CurrentManagedThreadId); }, 0, 10);
        Thread.Sleep(100);
        // Empty after the sleep: callbacks have fired on their threads but have not run yet.
        Assert.Empty(threads);
        Engine.Step();
        // More than one tick means several periods passed during the sleep and all of them were
        // delivered in the single Step.
        Assert.True(ticks > 1);
        // The timeout's single entry puts one more thread id in the list than there are interval
        // ticks.
        Assert.True(threads.Count > ticks);
        Assert.All(threads, t => Assert.Equal(main, t));

        // Loading the menu scene must not drop the interval: ticks keep rising after it.
        Host.Do("menu");
        int loaded = ticks;
        Thread.Sleep(60);
        Engine.Step();
        Assert.True(ticks > loaded);

        Timer.Stop(interval);
        // The short sleep and step flush any tick queued before Stop took effect, so the count
        // read next is final.
        Thread.Sleep(30);
        Engine.Step();
        int stopped = ticks;
        Thread.Sleep(60);
        Engine.Step();
        // No tick arrives during a further 60 ms, so the interval has really ended.
        Assert.Equal(stopped, ticks);
    }

    [Fact]
    public void KDTree_NearestInOrder_UpToCount_WithinMaxBeyondMin()
    {
        var tree = new KDTree<string>(2, 2);
        // Ten points along x with y alternating 0 and 1: p0 (0,0), p1 (1,1), p2 (2,0) and so on.
        for (int x = 0; x < 10; x++) tree.AddPoint(new float[] { x, x % 2 }, "p" + x);
        var query = new float[] { 3.2f, 0 };
        // Squared distances: p4 0.64, p3 1.04, p2 1.44, p5 4.24, p1 5.84, p6 7.84.
        Assert.Equal(new[] { "p4", "p3", "p2", "p5" }, tree.NearestNeighbors(query, 4).ToArray());
        // The expected list only fits bounds taken on squared distance: 1.2 drops p4 (0.64) and p3
        // (1.04), 6 drops p6 (7.84) and everything farther, and the count of 10 is never reached,
        // leaving p2, p5 and p1 nearest first.
        Assert.Equal(new[] { "p2", "p5", "p1" }, tree.NearestNeighbors(query, 1.2f, 10, 6f).ToArray());
    }

    [Fact]
    public void Navigation_AgentKeepsPath_PausesResumesStops_HelperAngles()
    {
        // Engine.Reset clears what earlier tests left in the scene.
        Engine.Reset();
        var go = new GameObject("Walker");
        // The object stays inactive while the component is added and its agent field is filled, so
        // the field is set before the component is enabled.
        go.SetActive(false);
        var walker = go.AddComponent<CharacterNavMeshAgent>();
        walker.agent = go.GetComponent<NavMeshAgent>();
        go.SetActive(true);
        Engine.Step();

        // From the origin to (10,0,0) the path has just the two end corners and a length of 10.
        Assert.True(walker.SetDestination(new Vector3(10, 0, 0)));
        Assert.True(walker.hasPath);
        Assert.Equal(new[] { Vector3.zero, new Vector3(10, 0, 0) }, walker.path.corners);
        Assert.Equal(10f, walker.path.length, 3);
        Assert.Equal(90f, walker.agent.NextCornerAngle(out float distance), 2);
        Assert.Equal(10f, distance, 3);
        // With only two corners there is no bend, so the curve angle is 0 while the distance is
        // still the 10 to the end.
        Assert.Equal(0f, walker.agent.CurveAngle(out distance));
        Assert.Equal(10f, distance, 3);

        Engine.Run(1);
        // One second of walking covers 3.5 units along x.
        Assert.Equal(3.5f, go.transform.position.x, 2);
        Assert.False(walker.isDone);
        walker.Pause();
        Engine.Run(1);
        // While paused, a further second leaves the position unchanged.
        Assert.Equal(3.5f, go.transform.position.x, 2);
        walker.Resume();
        // After Resume the remaining 6.5 units at 3.5 per second take about 1.86 s, so 2.5 s is
        // enough to arrive and be done.
        Engine.Run(2.5f);
        Assert.True(walker.isDone);
        Assert.Equal(10f, go.transform.position.x, 3);

        walker.SetDestination(new Vector3(10, 0, 10));
        // Stop right after a new destination clears the path, so the walker stays at (10,0,0).
        walker.Stop();
        Assert.False(walker.hasPath);
        Engine.Run(1);
        Assert.Equal(new Vector3(10, 0, 0), go.transform.position);

        // The test expects no hit toward (0,0,5) and the out point left at the zero vector.
        Assert.False(walker.Raycast(new Vector3(0, 0, 5), out Vector3 point));
        Assert.Equal(Vector3.zero, point);
        // A sample within radius 1 of (2,0,3) returns that same point.
        Assert.True(walker.Sample(new Vector3(2, 0, 3), 1f, NavMesh.AllAreas, out point));
        Assert.Equal(new Vector3(2, 0, 3), point);
    }

    [Fact]
    public void AnimatorController_HandsRootMotionToOnMove()
    {
        // Root motion of 3 along z, scaled by animatorSpeed 2, gives 6 after one second once the
        // onMove listener adds each frame's deltaPosition to the transform.
        Engine.Reset();
        var go = new GameObject("Character", typeof(Animator));
        var controller = go.AddComponent<DalnomexAnimatorController>();
        controller.animator = go.GetComponent<Animator>();
        controller.animatorSpeed = 2f;
        controller.onMove = new DalnomexAnimatorController.AnimatorControllerEvent();
        controller.onMove.AddListener(() => go.transform.position += controller.deltaPosition);
        controller.animator.rootMotionVelocity = new Vector3(0, 0, 3);
        Engine.Run(1);
        Assert.Equal(6f, go.transform.position.z, 3);
    }

    [Fact]
    public void ProceduralWorldSensor_LoadsAheadWithProgress_UnloadsBehind()
    {
        Engine.Reset();
        // Loading the "Chunk" scene builds a ChunkGround object, so its presence shows the scene
        // was loaded.
        Engine.RegisterScene("Chunk", s => new GameObject("ChunkGround"));
        var sensor = new GameObject("Sensor", typeof(BoxCollider)).AddComponent<ProceduralWorldSensor>();
        sensor.coll = sensor.GetComponent<BoxCollider>();
        sensor.additiveSceneName = "Chunk";
        sensor.loadingText = new GameObject("LoadingText", typeof(Text)).GetComponent<Text>();
        sensor.loadingImage = new GameObject("LoadingImage", typeof(Image)).GetComponent<Image>();
        var car = new GameObject("Car", typeof(BoxCollider), typeof(Rigidbody));
        sensor.activatorCollider = car.GetComponent<BoxCollider>();
        sensor.activatorRigidbody = car.GetComponent<Rigidbody>();
        sensor.activatorTransform = car.transform;
        // One step lets the sensor start before the car moves.
        Engine.Step();

        // The car drives toward +z at 10 per second.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        var seen = new List<string>();
        for (int i = 0; i < 15; i++)
        {
            Engine.Step();
            seen.Add(sensor.loadingText.gameObject.activeSelf + " " + sensor.loadingImage.gameObject.activeSelf + " "
                + sensor.loadingImage.fillAmount + " " + SceneManager.GetSceneByName("Chunk").isLoaded);
        }
        // Distinct keeps first-seen order, so the states must come in this sequence: idle, loading
        // shown at fill 0, fill 1 with the scene loaded, then the indicator hidden while the scene
        // stays loaded.
        Assert.Equal(new[] { "False False 0 False", "True True 0 False", "True True 1 True", "False False 0 True" }, seen.Distinct());
        Assert.NotNull(GameObject.Find("ChunkGround"));

        // Driving back toward −z, within one second the chunk is unloaded and its ground object is
        // gone.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -10);
        Engine.Run(1);
        Assert.False(SceneManager.GetSceneByName("Chunk").isLoaded);
        Assert.Null(GameObject.Find("ChunkGround"));
    }

    [Fact]
    public void SimpleOcclusionCulling_RenderersOutsideOffFewAFrame_BackOnInside()
    {
        Engine.Reset();
        var cam = new GameObject("Camera");
        // The camera stays inactive until the object list is filled, so the culling component
        // starts with its objects set.
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        var culling = cam.AddComponent<SimpleOcclusionCulling>();
        // stepSize 4 makes the far renderers switch off a few per frame: 4 after one step, 10
        // after two more (4 + 4 + 2).
        culling.stepSize = 4;
        GameObject[] far = Enumerable.Range(0, 10).Select(i => new GameObject("Far" + i, typeof(MeshRenderer))).ToArray();
        foreach (GameObject g in far) g.transform.position = new Vector3(0, 0, 500);
        var near = new GameObject("Near", typeof(MeshRenderer));
        near.transform.position = new Vector3(0, 0, 50);
        culling.objects = far.Append(near).ToArray();
        cam.SetActive(true);
        // Counts only far renderers that are switched off; the near one is checked apart.
        int Off() => far.Count(g => !g.GetComponent<MeshRenderer>().enabled);

        Engine.Step();
        Assert.Equal(4, Off());
        Engine.Step(2);
        Assert.Equal(10, Off());
        // At z 50 the near renderer stays on while those at z 500 are off.
        Assert.True(near.GetComponent<MeshRenderer>().enabled);

        foreach (GameObject g in far) g.transform.position = new Vector3(0, 0, 100);
        Engine.Step();
        // Once the far objects are moved to z 100, four come back in one step, leaving 6 off, and
        // the last off after two more steps.
        Assert.Equal(6, Off());
        Engine.Step(2);
        Assert.Equal(0, Off());
    }

    [Fact]
    public void ClickPoint_MouseUpMovesTargetToGroundPoint()
    {
        Engine.Reset();
        // The camera sits 10 units up, pitched 90 degrees, so it looks straight down at the
        // ground.
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        var ground = new GameObject("Ground", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Ground") };
        ground.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        // The roof at y 5 lies between camera and ground but not on the Ground layer, so the layer
        // mask must make the click pass through it.
        var roof = new GameObject("Roof", typeof(BoxCollider));
        roof.transform.position = new Vector3(0, 5, 0);
        roof.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        var marker = new GameObject("Marker").transform;
        var click = new GameObject("ClickPoint").AddComponent<ClickPoint>();
        click.layerMask = LayerMask.GetMask("Ground");
        click.targetObject = marker;
        click.OnHit = new ClickPoint.ClickPointEvent();
        Vector3 heard = Vector3.zero;
        click.OnHit.AddListener(p => heard = p);

        var pixel = new Vector3(960, 540, 0);
        // Pressing the button alone leaves the marker where it was; the move happens on release.
        Engine.SetMouse(pixel, true);
        Engine.Step();
        Assert.Equal(Vector3.zero, marker.position);
        Engine.SetMouse(pixel, false);
        Engine.Step();

        Ray ray = cam.GetComponent<Camera>().ScreenPointToRay(pixel);
        // The ground box is 1 high and centred at 0, so its top is at y 0.5; the ray parameter is
        // (0.5 − 10) / direction.y, about 9.5 for a ray pointing straight down.
        Vector3 top = ray.GetPoint((0.5f - ray.origin.y) / ray.direction.y);
        Assert.True(ClickPoint.hasHit);
        Assert.Same(ground, ClickPoint.go);
        Assert.Equal(top.x, marker.position.x, 3);
        Assert.Equal(top.z, marker.position.z, 3);
        // The marker takes the hit's x and z but is set to y 0, and the event reports that same
        // position.
        Assert.Equal(0f, marker.position.y);
        Assert.Equal(marker.position, heard);
    }

    [Fact]
    public void MassiveCarEditor_ApplyAll_CopiesEnabledGroupsOnly()
    {
        Engine.Reset();
        VehicleController[] cars = Enumerable.Range(0, 2).Select(i => new GameObject("Car" + i, typeof(Rigidbody), typeof(VehicleController)).GetComponent<VehicleController>()).ToArray();
        // The default friction is kept to show later that it was not overwritten.
        float friction = cars[0].tireFriction;
        var editor = new GameObject("Editor").AddComponent<MassiveCarEditor>();
        editor.vehicles = cars;
        editor.applyMass = editor.applyCOM = editor.applySpeed = editor.applyDrags = true;
        editor.applyBalances = editor.applyMotor = editor.applyDrivingAids = true;
        editor.driveBalance = 0.2f;
        editor.maxDriveForce = 3000;
        editor.tractionControl = true;
        editor.mass = 900;
        editor.centerOfMassPosition = 0.3f;
        editor.maxSpeedForward = 50;
        editor.aeroDrag = 2;
        // Friction is changed but no flag enables its group, so every car must keep the original
        // value.
        editor.tireFriction = friction + 1;
        editor.ApplyAll();
        foreach (VehicleController car in cars)
        {
            Assert.Equal(900f, car.GetComponent<Rigidbody>().mass);
            // Applying the centre-of-mass group also switches the mode to Parametric.
            Assert.Equal(VehicleController.CenterOfMassMode.Parametric, car.centerOfMassMode);
            Assert.Equal(0.3f, car.centerOfMassPosition);
            Assert.Equal(50f, car.maxSpeedForward);
            Assert.Equal(2f, car.aeroDrag);
            Assert.Equal((0.2f, 3000f, true), (car.driveBalance, car.maxDriveForce, car.tractionControl));
            Assert.Equal(friction, car.tireFriction);
        }
    }

    [Fact]
    public void MenuHelpButton_FlipsTooltips_TooltipStepsThroughStages()
    {
        // Starting the host loads the menu with its tooltip beginning in FadeIn.
        Host.Start(Directory.CreateTempSubdirectory("comp").FullName);
        MenuTooltip tip = Object.FindObjectOfType<MenuTooltip>();
        Text text = tip.GetComponent<Text>();
        Button help = Object.FindObjectOfType<MenuHelpButton>().GetComponent<Button>();
        Assert.Equal(MenuTooltip.Stage.FadeIn, tip.stage);
        Engine.Run(0.6f);
        Assert.Equal(MenuTooltip.Stage.Opaque, tip.stage);
        Assert.Equal(1f, text.color.a);
        // By 4.2 s the tooltip has left Opaque for FadeOut, and 1.1 s later it is hidden and
        // inactive.
        Engine.Run(3.6f);
        Assert.Equal(MenuTooltip.Stage.FadeOut, tip.stage);
        Engine.Run(1.1f);
        Assert.Equal(MenuTooltip.Stage.Hide, tip.stage);
        Assert.False(tip.gameObject.activeSelf);

        // The help button reactivates the tooltip with opaqueTime set to 5; pressing it again
        // while opaque starts fading out.
        help.onClick.Invoke();
        Assert.True(tip.gameObject.activeSelf);
        Assert.Equal(5f, tip.opaqueTime);
        Engine.Run(0.6f);
        Assert.Equal(MenuTooltip.Stage.Opaque, tip.stage);
        help.onClick.Invoke();
        Assert.Equal(MenuTooltip.Stage.FadeOut, tip.stage);
        Engine.Run(1.1f);
        Assert.False(tip.gameObject.activeSelf);
    }

    [Fact]
    public void DebugUIConsole_ShowsLinesLoggedSinceLastFrame()
    {
        Engine.Reset();
        // Adding DebugUIConsole leaves a Text on the object, which is where logged lines appear.
        Text console = new GameObject("DebugConsole", typeof(DebugUIConsole)).GetComponent<Text>();
        Debugger.LogUI("speed {0}", 12);
        Debugger.LogUI((object)"lap");
        Engine.Step();
        // Each line logged since the last frame is shown with a newline after it, then cleared on
        // the next frame.
        Assert.Equal("speed 12" + Environment.NewLine + "lap" + Environment.NewLine, console.text);
        Engine.Step();
        Assert.Equal("", console.text);

        // A second console going does not clear the one in use.
        Object.Destroy(new GameObject("Second", typeof(DebugUIConsole)));
        // The step runs the pending Destroy; the static flag must still show the first console
        // alive.
        Engine.Step();
        Assert.False(DebugUIConsole.isDestroyed);

        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        bool log = Engine.logToConsole;
        // Console output and the engine's logging flag are swapped here and restored in finally,
        // so later tests get them back even if a call throws.
        Console.SetOut(output);
        Engine.logToConsole = true;
        try { Debugger.Log("hidden"); Debugger.LogWarning("hidden"); }
        finally { Console.SetOut(stdout); Engine.logToConsole = log; }
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void ChallengeLoadingPanel_HideFromTheShowCallback_EachCallbackRunsOnce()
    {
        Engine.Reset();
        var panel = new GameObject("Loading").AddComponent<ChallengeLoadingPanel>();
        panel.fade = panel.gameObject.AddComponent<Fade>();
        int shown = 0, hidden = 0;
        // Hide is called from inside Show's callback; the second Show with no callback must not
        // rerun either earlier callback, so each count stays at 1.
        panel.Show(() => { shown++; panel.Hide(() => hidden++); }, 0f);
        Engine.Run(2);
        panel.Show(null, 0f);
        Engine.Run(2);
        Assert.Equal((1, 1), (shown, hidden));
    }
}
