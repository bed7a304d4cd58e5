using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputPhysicsTests : TestWorld
{
    public static readonly List<string> calls = new List<string>();

    class Contacts : MonoBehaviour
    {
        void OnTriggerEnter(Collider other) { calls.Add(name + " enter " + other.name); }
        void OnTriggerStay(Collider other) { if (!calls.Contains(name + " stay")) calls.Add(name + " stay"); }
        void OnTriggerExit(Collider other) { calls.Add(name + " exit " + other.name); }
        void OnCollisionEnter(Collision collision) { calls.Add(name + " hit " + collision.gameObject.name); }
    }

    class TouchProbe : MonoBehaviour
    {
        void Update()
        {
            string seen = Input.touchCount == 0 ? "none" : Input.touches[0].phase.ToString();
            if (Input.touchCount > 0 && Input.touches[0].deltaPosition != Vector2.zero) seen += " " + Input.touches[0].deltaPosition;
            calls.Add(seen);
        }
    }

    public InputPhysicsTests() { calls.Clear(); }

    static Rigidbody Ball(string name, Vector3 position, Vector3 velocity)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<SphereCollider>();
        go.AddComponent<Contacts>();
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = velocity;
        return body;
    }

    static BoxCollider Box(string name, Vector3 position, Vector3 size)
    {
        BoxCollider box = Make<BoxCollider>(name);
        box.transform.position = position;
        box.size = size;
        return box;
    }

    [Fact]
    public void ABodyPassingThroughATriggerEntersStaysAndExits()
    {
        Box("gate", Vector3.zero, Vector3.one).isTrigger = true;
        GameObject.Find("gate").AddComponent<Contacts>();
        Ball("ball", new Vector3(-2f, 0f, 0f), new Vector3(5f, 0f, 0f));
        Engine.Seconds(1f);
        Assert.Equal(new[] { "gate enter ball", "ball enter gate", "gate stay", "ball stay", "gate exit ball", "ball exit gate" }, calls);
    }

    [Fact]
    public void TwoMovingBodiesCollideAndStopInsteadOfPassing()
    {
        Rigidbody left = Ball("left", new Vector3(-2f, 0f, 0f), new Vector3(3f, 0f, 0f));
        Rigidbody right = Ball("right", new Vector3(2f, 0f, 0f), new Vector3(-3f, 0f, 0f));
        Engine.Seconds(1.5f);
        Assert.Equal(new[] { "left hit right", "right hit left" }, calls);
        Assert.True(right.position.x - left.position.x >= 0.99f);
        Assert.True(left.velocity.x <= 0.001f && right.velocity.x >= -0.001f);
    }

    [Fact]
    public void AFallingBodyRestsOnARotatedFloor()
    {
        Box("floor", Vector3.zero, new Vector3(10f, 1f, 10f)).transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        Rigidbody ball = Ball("ball", new Vector3(0f, 3f, 0f), Vector3.zero);
        ball.useGravity = true;
        Engine.Seconds(2f);
        Assert.InRange(ball.position.y, 0.95f, 1.01f);
        Assert.Equal(new[] { "ball hit floor" }, calls);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheScreenCentreRayHitsTheNearestColliderInView(bool orthographic)
    {
        Camera camera = Make<Camera>("camera");
        camera.tag = "MainCamera";
        camera.orthographic = orthographic;
        camera.transform.position = new Vector3(0f, 10f, 0f);
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);     // looking down
        BoxCollider low = Box("low", Vector3.zero, Vector3.one), high = Box("high", new Vector3(0f, 3f, 0f), Vector3.one);
        BoxCollider aside = Box("aside", new Vector3(4f, 0f, 2f), Vector3.one);

        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        Assert.True(Physics.Raycast(ray, out RaycastHit hit, 100f, -1));
        Assert.Same(high, hit.collider);
        Assert.True(hit.point == new Vector3(0f, 3.5f, 0f));
        Assert.Equal(Vector3.up, hit.normal);
        Assert.False(Physics.Raycast(ray, out hit, 100f, ~(1 << 8 | 1)));  // masked out by layer

        Assert.True(Physics.Raycast(camera.ScreenPointToRay(camera.WorldToScreenPoint(aside.transform.position)), out hit, 100f, -1));
        Assert.Same(aside, hit.collider);
    }

    [Fact]
    public void TouchPhasesAdvanceFrameByFrame()
    {
        Make<TouchProbe>();
        Input.TouchDown(0, new Vector2(100f, 200f));
        Engine.Frames(2);
        Input.TouchMove(0, new Vector2(110f, 200f));
        Engine.Frame();
        Input.TouchUp(0);
        Engine.Frames(2);
        Input.TouchDown(1, new Vector2(5f, 5f));
        Input.TouchUp(1);                                                      // a tap within one frame
        Engine.Frames(3);
        Assert.Equal(new[] { "Began", "Stationary", "Moved (10.0, 0.0)", "Ended", "none", "Began", "Ended", "none" }, calls);
    }
}
