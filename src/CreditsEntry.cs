/*
 * One credits page. Show activates it and fades each text line in over half a second, and Hide
 * fades them back out without deactivating the object. The first line in Contents fades to its own
 * fixed tint and every other line to GameDefines.Gray; Credits reads Duration as how long the page
 * stays up.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditsEntry : MonoBehaviour
{
   public List<tk2dTextMesh> Contents;
   public float Duration = 5f;

   public void Show()
   {
      gameObject.SetActive(true);
      foreach (tk2dTextMesh textMesh in Contents)
      {
         ShowText(textMesh);
      }
   }

   public void Hide()
   {
      foreach (tk2dTextMesh textMesh in Contents)
      {
         HideText(textMesh);
      }
   }

   private void ShowText(tk2dTextMesh text)
   {
      // The position in Contents decides the tint, so only the list's first element gets the
      // separate colour.
      if (Contents.IndexOf(text) == 0)
      {
         ColorTween.StartTween(text.gameObject, new Color(0.5f, 0.4f, 0f, 0), new Color(0.5f, 0.4f, 0, 1), 0.5f);
      }
      else
      {
         ColorTween.StartTween(text.gameObject, GameDefines.GrayZeroA, GameDefines.Gray, 0.5f);
      }
   }

   private void HideText(tk2dTextMesh text)
   {
      if (Contents.IndexOf(text) == 0)
      {
         ColorTween.StartTween(text.gameObject, new Color(0.5f, 0.4f, 0, 1), new Color(0.5f, 0.4f, 0, 0), 0.5f);
      }
      else
      {
         ColorTween.StartTween(text.gameObject, GameDefines.Gray, GameDefines.GrayZeroA, 0.5f);
      }
   }
}
