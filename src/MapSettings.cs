/*
 * Per-scene settings that start the level music and register the scene with the minimap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapSettings : MonoBehaviour
{
    public AudioClip BGM;
    public MapData MapData;    // set via editor
    public WorldData WorldData;     // set via editor

    // Use this for initialization
    private void Start()
    {
        // With no GameController, the scene was opened on its own: its name is stored, MainScene
        // is loaded instead, and nothing else runs.
        if (GameController.Instance == null)
        {
            GameController.CameFromScene = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene("MainScene");
            return;
        }

        // Music is left alone while the intro track is playing; otherwise the map area's BGM is
        // preferred, with this scene's BGM as the fallback.
        if (AudioController.Instance.CurrentLevelBGM != AudioController.Instance.Intro)
        {
            if (this.MapData.MapArea.GetComponent<MapArea>().BGM != null)
            {
                GameController.Instance.Audio.PlayLevelBGM(this.MapData.MapArea.GetComponent<MapArea>().BGM);
            }
            else
            {
                GameController.Instance.Audio.PlayLevelBGM(this.BGM);
            }
        }
    }

    public void UpdateMinimap()
    {
        // Reuses the minimap entry for the current scene name, or creates one from MapData the
        // first time, then makes it current and refreshes the minimap.
        MinimapEntry entry = PlayerController.Instance.Minimap.GetMapEntry(GameController.Instance.CurrentSceneName);
        if (entry == null)
        {
            entry = PlayerController.Instance.Minimap.CreateMinimapEntry(this.MapData);
        }
        PlayerController.Instance.Minimap.CurrentEntry = entry;
        PlayerController.Instance.Minimap.Update();
    }
}
