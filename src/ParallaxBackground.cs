using UnityEngine;

public class ParallaxBackground : MonoBehaviour {
    [SerializeField]
    private float scrollMultiplicator = .5f;

    [SerializeField]
    private Vector2 offset = Vector2.zero;

    [SerializeField]
    private bool repeatHorizontal = true,
                 repeatVertical = true;

    [SerializeField]
    private Vector2 screenOffset = Vector2.zero;

    /// <summary>
    /// Texture piece width in world coordinates.
    /// </summary>
    protected int bgWidth;
    /// <summary>
    /// Texture piece height in world coordinates.
    /// </summary>
    protected int bgHeight;

    protected tk2dTiledSprite sprite;
    protected tk2dCamera cam;

    void Start() {
        if(GameController.Instance == null)
            return;

        sprite = GetComponent<tk2dTiledSprite>();
        cam = GameController.Instance.Camera.gameObject.GetComponent<tk2dCamera>();
        // Bounds are cut to ints, so fractional sprite sizes lose their remainder in the wrap.
        bgWidth = (int)sprite.GetUntrimmedBounds().size.x;
        bgHeight = (int)sprite.GetUntrimmedBounds().size.y;
    }

    void Update() {
        if(cam == null)
            return;

        // Shifting background depending on camera position.
        Vector3 bgPos = (cam.transform.position + new Vector3(-screenOffset.x * 480f, -screenOffset.y * 320f, 0)) * scrollMultiplicator - new Vector3 (offset.x, offset.y, 0);
        // Wrapping scrolling horizontaly; the remainder is taken positive so negative positions
        // wrap into the same half-tile range.
        if(repeatHorizontal)
            bgPos.x = (((int)bgPos.x + bgWidth / 2) % bgWidth + bgWidth) % bgWidth - bgWidth / 2;
        // Wrapping scrolling verticaly.
        if(repeatVertical)
            bgPos.y = (((int)bgPos.y + bgHeight / 2) % bgHeight + bgHeight) % bgHeight - bgHeight / 2;
        // Calculating center position of the camera.
        bgPos = cam.transform.position - bgPos;
        // Truncation to whole units avoids sub-pixel shimmer; z is kept so draw order stays as
        // set.
        bgPos.x = (int)bgPos.x;
        bgPos.y = (int)bgPos.y;
        bgPos.z = this.transform.position.z;
        // Moving background.
        this.transform.position = bgPos;
    }
}
