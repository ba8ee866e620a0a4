/*
 * Starts random fights as the player walks while exploring. Update divides each frame's horizontal
 * movement by a random encounter distance and adds it to a shared fraction. When the fraction
 * reaches 1, TryToStartCombat looks for ground on either side of the player, and StartCombat picks
 * an enemy pack by weight and hands it to CombatController. Both values reset only when a fight
 * actually starts, so a failed placement is retried on later frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMonsterEncounters : MonoBehaviour
{
    /// <summary>
    /// Bounds, in world units of horizontal travel, for the random distance between encounters.
    /// </summary>
    [SerializeField]
    private float EncounterRangeMin = 600;

    [SerializeField]
    private float EncounterRangeMax = 900;

    private Vector3 oldPlayerPosition = Vector3.zero;

    /// <summary>
    /// Single-frame moves at or above this size aren't counted.
    /// </summary>
    private const float distanceTreshhold = 20;
    private const float raycastCheckHeight = 128;
    private const float raycastCheckYOffset = 64;
    private const float raycastCheckXOffset = 25;
    private const float raycastCheckMaxHeightDifference = 40;
    private const float contrahentsDistance = 160;

    private static float[] possibleDistanceOffsets = new float[] { 0, -16, 16, -32, 32, -48 };

    private static float[] possiblePositionOffsets = new float[] { 0, -24, 24 };

    [SerializeField]
    private List<MonsterEncounter.EncounterConfig> EncounterDefinitions;

    /// <summary>
    /// Saved list size from the previous validation, which lets OnValidate tell which entries are
    /// new.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int oldEncounterDefinionsSize;

    private static float distanceAccumulatedPercent;    // persistent over scene changes
    private float currentEncounterValue;

    private float totalWeight;

    private void OnValidate()
    {
        // Init new entries
        if (this.EncounterDefinitions.Count > this.oldEncounterDefinionsSize)
        {
            // Only entries appended since the last validation get defaults; existing entries keep
            // their values.
            for (int i = this.oldEncounterDefinionsSize; i < this.EncounterDefinitions.Count; i++)
            {
                this.EncounterDefinitions[i].SetDefaults();
            }
        }
        this.oldEncounterDefinionsSize = this.EncounterDefinitions.Count;
    }

    private void Start()
    {
        this.totalWeight = 0;
        foreach (MonsterEncounter.EncounterConfig entry in this.EncounterDefinitions)
        {
            this.totalWeight += entry.weight;
        }
    }

    private void Update()
    {
        if (GameController.Instance == null)
        {
            return;
        }

        Vector3 position = PlayerController.Instance.transform.position;
        // Only horizontal movement counts: walking 3 units a frame with a distance of 750 adds
        // 0.004 per frame, so a fight comes after 250 such frames.
        float speed = Mathf.Abs(position.x - this.oldPlayerPosition.x);

        // Returns here before oldPlayerPosition is updated, so the first frame back in Exploring
        // sees all movement made in the meantime, and the threshold drops that move if it is
        // large.
        if (!GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Exploring))
        {
            return;
        }

        if (this.oldPlayerPosition != Vector3.zero && speed < distanceTreshhold)
        {
            if (this.currentEncounterValue == 0)
            {
                this.DetermineNewEncounterValue();
            }

            distanceAccumulatedPercent += speed / this.currentEncounterValue;
            if (distanceAccumulatedPercent >= 1.0f && this.TryToStartCombat())
            {
                distanceAccumulatedPercent = 0;
                this.DetermineNewEncounterValue();
            }
        }
        this.oldPlayerPosition = position;
    }

    private bool TryToStartCombat()
    {
        PlayerController player = PlayerController.Instance;
        if (!player.IsGrounded)
        {
            return false;
        }

        for (int i = 0; i < possiblePositionOffsets.Length; i++)
        {
            for (int j = 0; j < possibleDistanceOffsets.Length; j++)
            {
                // With Direction 1 and zero offsets, the party spot is 80 units on the negative
                // side and the enemy spot 80 on the positive side, 160 apart; a distance offset of
                // -16 moves each spot 16 further out.
                Vector3 contrahentPos = player.transform.position + Vector3.right * (possibleDistanceOffsets[j] - contrahentsDistance / 2) * player.Direction;
                contrahentPos.x += possiblePositionOffsets[i] * player.Direction;
                if (this.TestForLegalPosition(ref contrahentPos, player.Direction, true))
                {
                    for (int k = 0; k < possibleDistanceOffsets.Length; k++)
                    {
                        Vector3 enemyPos = player.transform.position + Vector3.left * (possibleDistanceOffsets[k] - contrahentsDistance / 2) * player.Direction;
                        enemyPos.x += possiblePositionOffsets[i] * player.Direction;
                        if (this.TestForLegalPosition(ref enemyPos, -player.Direction, false))
                        {
                            // Both spots must be on ground, and their ground heights may differ by
                            // at most 40.
                            if (Mathf.Abs(contrahentPos.y - enemyPos.y) <= raycastCheckMaxHeightDifference)
                            {
                                this.StartCombat(contrahentPos, enemyPos);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    private void StartCombat(Vector3 playerPos, Vector3 enemyPos)
    {
        // The fight faces the side the enemies stand on, as a placed encounter's does.
        CombatController.Instance.Direction = (int)Mathf.Sign(enemyPos.x - playerPos.x);
        float accumulatedWeight = 0;
        // Weighted pick: with weights 1 and 3 the total is 4, and a roll of 2.5 passes the running
        // sum 1 and stops at 4, choosing the second pack.
        float randomValue = Random.Range(0, this.totalWeight);
        foreach (MonsterEncounter.EncounterConfig entry in this.EncounterDefinitions)
        {
            accumulatedWeight += entry.weight;
            if (randomValue < accumulatedWeight)
            {
                // pick this pack
                List<Monster> enemies = CombatController.Instance.SetupEnemies(entry, enemyPos, true, false);
                MonsterEncounter encounter = GetComponent<MonsterEncounter>() ?? gameObject.AddComponent<MonsterEncounter>();
                encounter.AutoStart = false;
                CombatController.Instance.StartCombat(playerPos, enemyPos, enemies, encounter);

                return;
            }
        }       
    }

    private bool TestForLegalPosition(ref Vector3 position, int dir, bool playerMonsters)
    {
        RaycastHit2D previousResult = new RaycastHit2D();
        // Rays are cast at offsets of 25, 0 and -25 along dir, plus -50 for the party only. Each
        // must hit ground within 1 unit of the previous hit's height, and the position then snaps
        // to the last hit.
        for (int i = 0; i < 4; i++)
        {
            if (i == 3 && !playerMonsters)
            {
                break;
            }
            RaycastHit2D raycastResult = this.CheckForGround(position + Vector3.right * dir * raycastCheckXOffset * (1 - i));
            if (raycastResult.collider == null)
            {
                return false;
            }
            if (i != 0)
            {
                if (Mathf.Abs(raycastResult.point.y - previousResult.point.y) > 1.0f)
                {
                    return false;
                }
            }
            previousResult = raycastResult;
        }
        position.y = previousResult.point.y;

        return true;
    }

    private RaycastHit2D CheckForGround(Vector3 position)
    {
        // Casts 128 units down from 64 above the point, so ground from 64 above to 64 below is
        // found, using the player's collision mask.
        return Physics2D.Raycast(position + Vector3.up * raycastCheckYOffset, Vector2.down, raycastCheckHeight, PlayerController.Instance.Physics.CollisionMask);
    }

    private void DetermineNewEncounterValue()
    {
        this.currentEncounterValue = Random.Range(this.EncounterRangeMin, this.EncounterRangeMax);
    }
}
