/*
 * Switches on the particle object that matches a monster's facing the first time it is seen idle,
 * and switches both off once it is dead. isEnabled is never cleared, so the idle check succeeds
 * only once.
 */
using UnityEngine;

public class MonsterParticleAdjuster : MonoBehaviour {
    
    public GameObject particleFacingRight;
    public GameObject particleFacingLeft;

    private Monster monster;
    private bool isEnabled;

    private void Awake()
    {
        monster = GetComponent<Monster>();
        particleFacingRight.SetActive(false);
        particleFacingLeft.SetActive(false);
    }

    private void Update()
    {
        if(!isEnabled && monster.StateManager.State.IsState(MonsterStateManager.States.Idle))
        {
            // Direction 1 means facing right; any other value uses the left particle.
            if (monster.Direction == 1)
            {
                particleFacingRight.SetActive(true);
            }
            else
            {
                particleFacingLeft.SetActive(true);
            }
            isEnabled = true;
        }
        else if(isEnabled && monster.IsDead())
        {
            particleFacingRight.SetActive(false);
            particleFacingLeft.SetActive(false);
        }
    }
}
