/*
 * Floating text for damage or other messages that drifts with constant acceleration, fades out and
 * destroys itself. A state machine built in Awake runs the phases: Float lasts FloatDuration and
 * hands over to Fade, whose entry starts an alpha tween and whose timeout destroys the object.
 * InitText must run after Awake, since it sets the Float state and reads the text mesh.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour
{
    protected enum States
    {
        Float,
        Fade,
    }

    [SerializeField] private float PulseDuration = 0.2f;
    [SerializeField] private float FloatDuration = 1f;
    [SerializeField] private float FadeDuration = 1f;
    [SerializeField] private Vector2 FloatSpeed = new Vector2(10, 50);
    [SerializeField] private Vector2 FloatAcceleration = new Vector2(0, -30);
    [SerializeField] private float PulseScale = 2f;

    private tk2dTextMesh text;
    private StateMachine<States> state;
    private Vector2 currentSpeed;
    private int direction;

    void Awake()
    {
        text = GetComponent<tk2dTextMesh>();
        state = new StateMachine<States>();
        state.GetState(States.Float).FollowUpState = States.Fade;
        state.GetState(States.Float).StateDefaultDuration = FloatDuration;
        state.GetState(States.Fade).StateEnterFunction = OnFadeStart;
        state.GetState(States.Fade).TimeoutFunction = OnFadeFinished;
        state.GetState(States.Fade).StateDefaultDuration = FadeDuration;
    }

    public void InitText(string text, int direction, Color color, bool pulse)
    {
        this.text.text = text;
        this.direction = direction;
        this.text.color = color;
        state.SetState(States.Float, 0f);
        if (pulse)
        {
            ScaleTween.StartTween(gameObject, Vector2.one, Vector2.one * PulseScale,
                PulseDuration, ScaleTween.Type.PulseOnce, 0f);
        }
        currentSpeed = FloatSpeed;
        // Horizontal speed here, and horizontal acceleration in Update, are mirrored by direction:
        // with the defaults and direction -1 the text starts at (-10, 50) and moves at (-10, 20)
        // after one second.
        currentSpeed.x *= direction;
    }

    public void InitDamage(int number, int direction)
    {
        if (number != 0)
        {
            // Keeps the text mesh's current color; a zero amount is shown as "miss".
            InitText(number.ToString(), direction, text.color, true);
        }
        else // Is dodge
        {
            InitText("miss", direction, text.color, true);
        }
    }

    void Start()
    {

    }

    void Update()
    {
        state.Update();
        Vector2 currentAcceleration = FloatAcceleration;
        currentAcceleration.x *= direction;
        currentSpeed += currentAcceleration * Time.deltaTime;
        transform.position = transform.position + (Vector3)currentSpeed * Time.deltaTime;
    }

    public void OnFadeStart()
    {
        Color targetColor = text.color;
        targetColor.a = 0f;
        ColorTween.StartTween(gameObject, text.color, targetColor,
            FadeDuration, ColorTween.Type.Linear, 0f, false, 0, false);
    }

    public void OnFadeFinished()
    {
        Destroy(gameObject);
    }
}
