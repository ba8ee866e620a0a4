/*
 * Each frame, this eases the camera toward a target point, adds a decaying random shake offset,
 * then clamps and rounds the result so the view stays inside the tile map. The target is the
 * Player-tagged object while exploring and a point between the combatants in combat. Start caches
 * components, finds the player and calls AssignMap. Update does nothing while Map is null, so
 * AssignMap must run once an object tagged Tilemap exists. currentPos holds the smoothed position
 * without shake and is shared by Update, SetPosition and FocusPlayer. StartShake sets the shake
 * state, which Update advances through StartNewShakeTravel.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(tk2dCamera))]
public class CameraController : MonoBehaviour
{
    public GameObject CamContainer;

    public tk2dTileMap Map { get; protected set; }
    public CameraBlurTween CameraBlur { get; protected set; }
    public int tileSize = 16;
    public float smoothing = 5.0f;
    public float shakeFrequency = 10.0f;

    private tk2dCamera tkcamera;

    private GameObject follow;
    private Vector3 currentPos;
    
    private bool  isShaking = false;
    private float shakeStrength = 0f;
    private float shakeRemainingDuration = 0f;
    private float shakeDuration = 0f;
    private float currentShakeAngle = 0f;
    private float currentShakeTravelPercent = 0f;

    /// <summary>
    /// These two are the endpoints of one shake leg, and currentShakeOffset is interpolated between
    /// them by currentShakeTravelPercent.
    /// </summary>
    private Vector2 lastShakeTarget = Vector2.zero;
    private Vector2 currentShakeTarget = Vector2.zero;
    private Vector2 currentShakeOffset = Vector2.zero;


    //
    // Properties
    //
    public static CameraController Instance
    {
        get
        {
            // Resolved through GameController on every access rather than cached here.
            return GameController.Instance.Camera;
        }
    }

    //
    // Unity Methods
    //
    private void Start()
    {
        this.tkcamera = this.GetComponent<tk2dCamera>();
        CameraBlur = this.GetComponent<CameraBlurTween>();

        // The player is looked up only once; if no Player-tagged object exists at Start,
        // GetTargetPos falls back to holding currentPos.
        this.follow = GameObject.FindWithTag("Player");

        DontDestroyOnLoad(CamContainer);

        AssignMap();
    }

    public void AssignMap()
    {
        GameObject tilemap = GameObject.FindWithTag("Tilemap");
        // When no Tilemap-tagged object exists, Map keeps its previous value instead of becoming
        // null.
        if (tilemap != null)
        {
            Map = tilemap.GetComponent<tk2dTileMap>();
        }
    }

    public void ClearMap()
    {
        Map = null;
    }

    public void SetPosition(Vector3 pos)
    {
        // Sets the smoothed position directly, so the next Update eases from here; Update still
        // clamps and rounds it.
        currentPos = pos;
        transform.position = currentPos;
    }

    private void Update()
    {
        if (Map == null)
            return;

        // During Cinematic and PreparingChangeScene, shake and smoothing freeze, but the clamp
        // below still runs on the held position.
        if (!GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Cinematic) &&
            !GameStateManager.Instance.State.IsState(GameStateManager.GameStates.PreparingChangeScene))
        {
            if (isShaking)
            {
                shakeRemainingDuration = Mathf.Max(0f, shakeRemainingDuration - Time.deltaTime);
                // Travel advances shakeFrequency legs per second, so with the default of 10 each
                // leg takes 0.1 s; remaining duration only decides where the next leg aims.
                currentShakeTravelPercent = Mathf.Clamp(currentShakeTravelPercent + Time.deltaTime * shakeFrequency, 0f, 1f);

                currentShakeOffset = Vector2.Lerp(lastShakeTarget, currentShakeTarget, currentShakeTravelPercent);
                
                if (currentShakeTravelPercent >= 1f)
                {
                    // A leg that ended at zero means the shake has come to rest, so shaking stops;
                    // otherwise a new leg starts from here.
                    if (currentShakeTarget == Vector2.zero)
                    {
                        isShaking = false;
                    }
                    else
                    {
                        StartNewShakeTravel();
                    }
                }
            }

            Vector3 target = GetTargetPos();
            // Frame-rate-dependent ease: with smoothing 5 at 60 fps the camera closes about 8% of
            // the remaining gap each frame.
            currentPos = Vector3.Lerp(currentPos, target, smoothing * Time.deltaTime);
        }

        Vector3 tileOrigin = Map.data.tileOrigin;
        // Map extent in world units: for example, 30 by 20 tiles of 16 units end 480 by 320 past
        // the origin.
        Vector3 tileEnd = new Vector3(tileOrigin.x + Map.width * tileSize, tileOrigin.y + Map.height * tileSize, 0);
        // Visible world size shrinks as zoom grows.
        float width = tkcamera.ScreenExtents.width * (1f / tkcamera.ZoomFactor);
        float height = tkcamera.ScreenExtents.height * (1f / tkcamera.ZoomFactor);


        // The shake is added before clamping, so shaking cannot show past the map edge; the centre
        // stays half a view inside each edge, is rounded to whole units, and z is fixed at -200.
        transform.position = new Vector3(
            Mathf.Round(Mathf.Clamp(currentPos.x + currentShakeOffset.x, tileOrigin.x + width / 2, tileEnd.x - width / 2)),
            Mathf.Round(Mathf.Clamp(currentPos.y + currentShakeOffset.y, tileOrigin.y + height / 2, tileEnd.y - height / 2)),
            -200.0f
        );
    }

    private Vector3 GetTargetPos()
    {
        Vector3 pos;

        Vector3 tileOrigin = Map.data.tileOrigin;
        Vector3 tileEnd = new Vector3(tileOrigin.x + Map.width * tileSize, tileOrigin.y + Map.height * tileSize, 0);
        float width = tkcamera.ScreenExtents.width * (1f / tkcamera.ZoomFactor);
        float height = tkcamera.ScreenExtents.height * (1f / tkcamera.ZoomFactor);

        if (GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Combat) ||
            GameStateManager.Instance.IsCombatPopupOpen())
        {
            // Before VictoryScreen in the enum order, the camera frames the midpoint of player and
            // enemy raised 64 units; from then on it centres on PlayerPos.
            if (GameController.Instance.Combat.State.CurrentState.ID < CombatController.CombatStates.VictoryScreen)
            {
                pos = (PlayerController.Instance.CombatPosition + GameController.Instance.Combat.EnemyPos) / 2f + Vector3.up * 64f;
            }
            else
            {
                pos = GameController.Instance.Combat.PlayerPos;
            }
        }
        else if (follow != null)
        {            
            pos = follow.transform.position;
        }
        else
        {
            pos = currentPos;
        }

        // The target is clamped the same way as in Update so smoothing never aims outside the map;
        // z is dropped because Update sets it.
        pos = new Vector3(
            Mathf.Clamp(pos.x, tileOrigin.x + width / 2, tileEnd.x - width / 2),
            Mathf.Clamp(pos.y, tileOrigin.y + height / 2, tileEnd.y - height / 2),
            0
        );

        return pos;
    }

    public void FocusPlayer()
    {
        // Snaps with no easing and no shake offset; Map must be set because GetTargetPos reads it.
        currentPos = GetTargetPos();
        transform.position = new Vector3(
                Mathf.Round(currentPos.x),
                Mathf.Round(currentPos.y),
                -200.0f
            );
    }

    public void StartShake(float shakeStrength, float shakeDuration)
    {
        this.shakeStrength = shakeStrength;
        
        this.shakeRemainingDuration = shakeDuration;
        this.shakeDuration = shakeDuration;

        this.isShaking = true;

        // Because lastShakeTarget takes the previous target, restarting mid-shake continues from
        // the current leg's endpoint instead of jumping.
        StartNewShakeTravel();
    }

    protected void StartNewShakeTravel()
    {
        // Each leg turns the angle by roughly 0.66π to 1.33π, so successive targets land on
        // roughly the opposite side of rest.
        currentShakeAngle += UnityEngine.Random.Range(0.66f, 1.33f) * Mathf.PI;

        lastShakeTarget = currentShakeTarget;
        // Once the duration runs out, the final leg heads back to zero, which Update treats as the
        // end of the shake.
        if (shakeRemainingDuration <= 0f)
        {
            currentShakeTarget = Vector2.zero;
           
        }
        else
        {
            // The target lies on a circle of radius shakeStrength around rest.
            currentShakeTarget = new Vector2(Mathf.Sin(currentShakeAngle), Mathf.Cos(currentShakeAngle)) * shakeStrength;    
        }
        currentShakeTravelPercent = 0f;        
    }
}
