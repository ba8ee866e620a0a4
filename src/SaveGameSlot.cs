/*
 * Shows one save slot: an empty tag when there is no data, or else the player name and up to six
 * active monsters. SaveData stays available for SaveGameMenu to choose and load.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveGameSlot : MonoBehaviour
{
    public SaveGameData SaveData { get; protected set; }

    public tk2dSprite PlayerSprite;
    public tk2dSpriteAnimator PlayerAnimator;
    public tk2dTextMesh PlayerName;
    public tk2dTextMesh EmptyTag;
    public GameObject Root;
    public List<SaveGameMonster> Monsters;
    public MenuListItem MenuListItem;

    public void SetData(SaveGameData saveData)
    {
        EmptyTag.gameObject.SetActive(saveData == null);
        Root.SetActive(saveData != null);
        SaveData = saveData;
        if (saveData != null)
        {
            PlayerName.text = saveData.PlayerName;
            // All six monster entries are set every time. Entries beyond the active count get null
            // and hide, so nothing is left over from earlier data.
            for (var i = 0; i < 6; ++i)
            {
                if (saveData.ActiveMonster.Count > i)
                {
                    Monsters[i].SetMonster(saveData.ActiveMonster[i]);
                }
                else
                {
                    Monsters[i].SetMonster(null);
                }
            }
        }
    }
}
