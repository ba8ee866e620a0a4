/*
 * This derives the player's rank from the number of champion scores in ProgressManager, using a
 * fixed champion threshold per rank. It maps each rank to a display name, a minimum enemy level
 * and any newly available feature. Every rank query recomputes from the current count.
 */
using System;
using UnityEngine;

public class KeeperRank : MonoBehaviour
{
    public string GetKeeperRankName(EKeeperRank rank)
    {
        switch (rank)
        {
            case EKeeperRank.KeeperAspirant:
                return "Keeper Aspirant";
            case EKeeperRank.KeeperNovice:
                return "Keeper Novice";
            case EKeeperRank.KeeperSeeker:
                return "Keeper Seeker";
            case EKeeperRank.KeeperLancer:
                return "Keeper Lancer";
            case EKeeperRank.KeeperRanger:
                return "Keeper Ranger";
            case EKeeperRank.KeeperKnight:
                return "Keeper Knight";
            case EKeeperRank.KeeperDragoon:
                return "Keeper Dragoon";
            case EKeeperRank.KeeperMaster:
                return "Keeper Master";
        }
        // A value not listed above yields an empty string.
        return string.Empty;
    }

    public EKeeperRank GetKeeperRank()
    {
        int champs = ProgressManager.Instance.ChampionScores.Count;
        // Ranks are walked in ascending enum value, and the method returns the one before the
        // first rank whose threshold exceeds the count. With 6 champions, Aspirant, Novice and
        // Seeker pass, Lancer needs 7, so the result is Seeker; 15 or more passes every rank and
        // reaches KeeperMaster. This relies on consecutive enum values and rising thresholds, and
        // Aspirant needs 0, so it never fails first.
        foreach (EKeeperRank rank in Enum.GetValues(typeof(EKeeperRank)))
        {
            if(champs < GetChampionsRequiredForRank(rank))
            {
                return rank - 1;
            }
        }

        return EKeeperRank.KeeperMaster;
    }

    public EKeeperRank GetNextKeeperRank()
    {
        EKeeperRank currentRank = GetKeeperRank();
        if (currentRank == EKeeperRank.KeeperMaster)
            return EKeeperRank.KeeperMaster;

        return currentRank + 1;
    }

    public int GetChampionsRequiredForNextRank()
    {
        EKeeperRank currentRank = GetKeeperRank();
        if (currentRank == EKeeperRank.KeeperMaster)
            return 0;

        // With 6 champions the current rank is Seeker and Lancer needs 7, so this returns 1.
        return GetChampionsRequiredForRank(currentRank+1) - ProgressManager.Instance.ChampionScores.Count;
    }

    public int GetChampionsRequiredForRank(EKeeperRank rank)
    {
        switch (rank)
        {
            case EKeeperRank.KeeperAspirant:
                return 0;
            case EKeeperRank.KeeperNovice:
                return 3;
            case EKeeperRank.KeeperSeeker:
                return 5;
            case EKeeperRank.KeeperLancer:
                return 7;
            case EKeeperRank.KeeperRanger:
                return 9;
            case EKeeperRank.KeeperKnight:
                return 11;
            case EKeeperRank.KeeperDragoon:
                return 13;
            case EKeeperRank.KeeperMaster:
                return 15;
        }
        // A value not listed needs 0 champions.
        return 0;
    }

    public int GetMinimumEnemyLevel()
    {
        // Follows the current rank, so a Seeker faces enemies of level 15 or more.
        switch (GetKeeperRank())
        {
            case EKeeperRank.KeeperAspirant:
                return 1;
            case EKeeperRank.KeeperNovice:
                return 10;
            case EKeeperRank.KeeperSeeker:
                return 15;
            case EKeeperRank.KeeperLancer:
                return 20;
            case EKeeperRank.KeeperRanger:
                return 25;
            case EKeeperRank.KeeperKnight:
                return 30;
            case EKeeperRank.KeeperDragoon:
                return 35;
            case EKeeperRank.KeeperMaster:
                return 40;
        }
        return 0;
    }    

    public string GetNewAvailableRankFeature()
    {
        EKeeperRank currentRank = GetKeeperRank();
        // The feature name is returned for as long as the rank stays Novice, not only at the
        // moment of promotion.
        if (currentRank == EKeeperRank.KeeperNovice)
        {
            return "Infinity Arena";
        }

        return string.Empty;
    }
}
