// Stand-in for the 2D toolkit's camera: the visible screen rectangle and zoom, set by the start program.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public Rect ScreenExtents = new Rect(-240f, -160f, 480f, 320f);
    public float ZoomFactor = 1f;
}
