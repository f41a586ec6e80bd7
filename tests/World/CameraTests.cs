/*
 * Exercises CameraSystem by building it against a bare target Transform and advancing FrameLoop,
 * then checking its position and facing. Each test settles the camera for five seconds before
 * checking anything. The tests cover following from an orbit, smoothing, the zoom key's view mode,
 * and a shake that wears off. The Camera helper creates a PlayerInputsManager before the camera
 * named "Main Camera".
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    static CameraSystem Camera(Transform target)
    {
        Make<PlayerInputsManager>();
        CameraSystem cam = Make<CameraSystem>("Main Camera");
        cam.target = target;
        return cam;
    }

    static void Near(Vector3 expected, Vector3 actual, float tol = 0.01f)
    {
        Assert.True((expected - actual).magnitude < tol, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void Camera_follows_its_target_from_its_orbit_and_zooms_in_on_the_zoom_key()
    {
        Transform target = new GameObject("Player").transform;
        target.position = new Vector3(10, 0, 5);
        CameraSystem cam = Camera(target);

        // Five seconds lets the smoothed follow settle: with the target at (10, 0, 5), the
        // expected spot works out to about (10, 21.65, -9.5).
        FrameLoop.RunSeconds(5);
        // 25 units back at 60 degrees, plus the (0, 0, -2) offset.
        Near(new Vector3(10, 25 * Mathf.Sin(60 * Mathf.Deg2Rad), 5 - 12.5f - 2), cam.transform.position);
        Near(Quaternion.Euler(60, 0, 0) * Vector3.forward, cam.transform.forward);

        target.position += new Vector3(20, 0, 0);
        FrameLoop.Step();
        // The range excludes both the old x of 10 and the new x of 30, so the camera must be part
        // way after one frame.
        Assert.InRange(cam.transform.position.x, 10.5f, 29f);   // smoothed, not snapped
        FrameLoop.RunSeconds(5);
        Assert.Equal(30f, cam.transform.position.x, 2);

        // The key is held for only one frame, yet viewMode must still be on after release and five
        // seconds of settling.
        Input.SetKey(KeyCode.Z, true);
        FrameLoop.Step();
        Input.SetKey(KeyCode.Z, false);
        FrameLoop.RunSeconds(5);
        Assert.True(cam.viewMode);
        // View mode: 3 units back at 35 degrees, 1 above the target.
        Near(target.position + new Vector3(0, 1, 0) + Quaternion.Euler(35, 0, 0) * Vector3.back * 3, cam.transform.position);
    }

    [Fact]
    public void A_shake_moves_the_camera_off_its_place_until_it_wears_off_and_a_weaker_one_does_not_cut_it()
    {
        Transform target = new GameObject("Player").transform;
        CameraSystem cam = Camera(target);
        FrameLoop.RunSeconds(5);
        Vector3 rest = cam.transform.position;

        // The strong, short shake is started first and a faint, long one right after; the peak
        // check only passes if the second call does not replace the first.
        cam.StartCameraShock(new Vector3(0, 2, 0), 0.5f, 0, 80);
        cam.StartCameraShock(new Vector3(0, 0.01f, 0), 5f, 0, 80);
        float most = 0;
        for (int i = 0; i < 20; i++)
        {
            FrameLoop.Step();
            most = Mathf.Max(most, Mathf.Abs(cam.transform.position.y - rest.y));
        }
        Assert.True(most > 1f, "shake moved the camera by " + most);

        // After three more seconds the camera must be back within 0.01 of where it rested before
        // the shakes.
        FrameLoop.RunSeconds(3);
        Near(rest, cam.transform.position);
    }
}
