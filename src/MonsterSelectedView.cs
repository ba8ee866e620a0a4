/// <summary>
/// Highlights the selected monster with four copies of its sprite, offset 2 units left, up, right
/// and down, plus an endless gray pulse on the monster itself. Init builds the copies once, hidden.
/// Select shows them, shrinks them from a larger scale and fades them in over 0.3 s. A state
/// machine times that startup and then switches to an endless warm-to-cool color pulse. Update
/// advances the machine and keeps each copy on the monster's current sprite id.
/// </summary>
public class MonsterSelectedView : UnityEngine.MonoBehaviour
{
    private const int SpritesCount = 4;
    private const float StartupAnimDuration = 0.3f;
    private const float ScaleCycleDuration = 1f;
    private const float ColorCycleDuration = 2f;
    private System.Collections.Generic.List<tk2dSprite> sprites;
    private Monster monster;
    private StateMachine<MonsterSelectedView.States> state;

    public MonsterSelectedView()
    {
    }

    public void Init(Monster monster)
    {
        // Later calls are ignored, even with a different monster, so the view stays bound to the
        // first monster.
        if (sprites != null)
        {
            return;
        }
        this.monster = monster;
        sprites = new System.Collections.Generic.List<tk2dSprite>(SpritesCount);
        UnityEngine.Vector3[] offsets = new UnityEngine.Vector3[]
        {
            new UnityEngine.Vector3(-2f, 0f, 0.1f),
            new UnityEngine.Vector3(0f, 2f, 0.1f),
            new UnityEngine.Vector3(2f, 0f, 0.1f),
            new UnityEngine.Vector3(0f, -2f, 0.1f)
        };
        for (int i = 0; i < SpritesCount; i++)
        {
            UnityEngine.GameObject spriteObject = new UnityEngine.GameObject();
            tk2dSprite selectionSprite = spriteObject.AddComponent<tk2dSprite>();
            selectionSprite.SetSprite(monster.Sprite.Collection, monster.Sprite.spriteId);
            sprites.Add(selectionSprite);
            selectionSprite.transform.SetParent(transform, false);
            selectionSprite.transform.localPosition = offsets[i];
            spriteObject.SetActive(false);
        }
        state = new StateMachine<MonsterSelectedView.States>();
        // Only Startup gets a duration and timeout here. After 0.3 s it calls StartupFinished,
        // which lines up with the scale and fade tweens in Select.
        state.GetState(States.Startup).StateDefaultDuration = StartupAnimDuration;
        state.GetState(States.Startup).TimeoutFunction = StartupFinished;
    }

    public void Cleanup()
    {
        state.SetState(States.Inactive, 0f);
        // Stops the pulse on the monster that Select started.
        ColorTween.EndTween(monster.gameObject, true, false, 2);
        for (int i = 0; i < SpritesCount; i++)
        {
            sprites[i].gameObject.SetActive(false);
        }
    }

    public void Select(bool isSelected)
    {
        for (int i = 0; i < SpritesCount; i++)
        {
            // The copies are shown or hidden before any tween starts.
            sprites[i].gameObject.SetActive(isSelected);
        }
        if (isSelected)
        {
            state.SetState(States.Startup, 0f);
            ColorTween.StartTween(monster.gameObject, UnityEngine.Color.gray, new UnityEngine.Color(0.7f, 0.7f, 0.7f, 1f), 0.5f, ColorTween.Type.PulseEndless, 0f, false, 2, false);
            for (int i = 0; i < SpritesCount; i++)
            {
                // Copy i starts at scale 4 + i, so the copies shrink from 4, 5, 6 and 7 down to 1
                // at staggered speeds.
                ScaleTween.StartTween(sprites[i].gameObject, UnityEngine.Vector2.one * (4f + i), UnityEngine.Vector2.one, StartupAnimDuration, ScaleTween.Type.Linear, 0f);
                // Only alpha changes, from 0 to 1, in the same warm tint.
                ColorTween.StartTween(sprites[i].gameObject, new UnityEngine.Color(1f, 0.9f, 0.8f, 0f), new UnityEngine.Color(1f, 0.9f, 0.8f, 1f), StartupAnimDuration, ColorTween.Type.Accelerate, 0f, false, 2, false);
            }
        }
        else
        {
            // Deselecting leaves the copies' own tweens alone; the copies are simply hidden.
            state.SetState(States.Inactive, 0f);
            ColorTween.EndTween(monster.gameObject, true, false, 2);
        }
    }

    /// <summary>
    /// Runs when Startup times out and replaces the fade-in with a 2 s endless warm-to-cool pulse.
    /// </summary>
    private void StartupFinished()
    {
        state.SetState(States.Active, 0f);
        for (int i = 0; i < SpritesCount; i++)
        {
            ColorTween.StartTween(sprites[i].gameObject, new UnityEngine.Color(1f, 0.9f, 0.8f, 1f), new UnityEngine.Color(0.8f, 0.9f, 1f, 1f), ColorCycleDuration, ColorTween.Type.PulseEndless, 0f, false, 2, false);
        }
    }

    private void Update()
    {
        state.Update();
        for (int i = 0; i < SpritesCount; i++)
        {
            // Only the id is updated, so the copies keep the collection set in Init.
            sprites[i].SetSprite(monster.Sprite.spriteId);
        }
    }

    private enum States : int
    {
        Inactive = 0,
        Startup = 1,
        Active = 2,
    }
}
