/*
 * Runs a credits sequence. Open fades in a dark backdrop and shows the first entry half a second
 * later. Update counts down that entry's Duration and, on timeout or a continue press, hides it
 * and schedules the next entry or, after the last, Close. Close fades the backdrop out and returns
 * control to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class Credits : MonoBehaviour
{
   public List<CreditsEntry> CreditsEntries;
   public tk2dSlicedSprite Background;

   public MainMenu MainMenu;

   protected int currentEntry;
   protected float continueTimer;

   // MonoBehaviour
   void Start()
   {
      // Starts hidden with every entry switched off, so Open and each entry's Show decide what
      // becomes visible.
      gameObject.SetActive(false);

      foreach (CreditsEntry entry in CreditsEntries)
      {
         entry.gameObject.SetActive(false);
      }
   }

   public void Open()
   {
      gameObject.SetActive(true);

      ColorTween.StartTween(Background.gameObject, GameDefines.BlackZeroA, new Color(0, 0, 0, 0.9f), 0.5f);
      currentEntry = 0;
      continueTimer = 0;
      Timer.StartTimer(gameObject, 0.5f, ShowNextEntry);
   }

   private void ShowNextEntry()
   {
      CreditsEntries[currentEntry].Show();
      continueTimer = CreditsEntries[currentEntry].Duration;
   }

   private void Close()
   {
      ColorTween.StartTween(Background.gameObject, new Color(0, 0, 0, 0.9f), GameDefines.BlackZeroA, 0.5f);
      MainMenu.ReturnFromSubMenu();
   }

   void Update()
   {
      // Zero means either no entry is up or the next one is still waiting on its 0.5 s timer, so
      // continue presses in that gap are ignored.
      if (continueTimer > 0)
      {
         continueTimer -= Time.deltaTime;
         if (InputController.Instance.GetContinueDown() || continueTimer <= 0)
         {
            CreditsEntries[currentEntry].Hide();
            continueTimer = 0;

            // With 3 entries, indices 0 and 1 advance to the next entry, and index 2 schedules
            // Close.
            if (currentEntry < CreditsEntries.Count - 1)
            {
               currentEntry++;
               Timer.StartTimer(gameObject, 0.5f, ShowNextEntry);
            }
            else
            {
               Timer.StartTimer(gameObject, 0.5f, Close);
            }
         }
      }
   }
}
