/*
 * A debug GUI that lists localised text for popups, subtitle lines and hidden-object keys, and
 * shows the chosen entry through the game's own display. A top bar switches modes, steps to the
 * next entry, requests a LocalText reload, or hides the lists. A text filter narrows the lists,
 * and two corner buttons toggle fullscreen and quit. The selection is tracked as an index among
 * the entries shown, so changing the mode or filter resets it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

// used for LT purposes
public class LocalTextTester : MonoBehaviour
{
   /// <summary>
   /// Chooses which list OnGUI builds.
   /// </summary>
   protected enum LocalTextTesterMode
   {
      POPS,
      SUBS,
      OBJS,
   };

   public PopupMessage[] m_popups;
   public SubtitledAudio[] m_subtitles;
   /// <summary>
   /// Each entry holds one scene's keys. A key repeated within a scene stands for several labelled
   /// objects.
   /// </summary>
   public HOSceneKeys[] m_hoKeys;
   public HiddenObjectLabel m_hoLabel;

   protected LocalTextTesterMode m_mode;
   protected Vector2 m_scrollPos = new Vector2(0f, 0f);
   
   protected bool m_hidden = false;
   
   /// <summary>
   /// Index of the last shown entry among the currently filtered entries, or -1 when none; that
   /// entry is drawn green.
   /// </summary>
   protected int m_last = -1;
   
   /// <summary>
   /// Depends on an object with this exact name existing when the tester starts; its MeshCollider
   /// is removed.
   /// </summary>
   protected void Start()
   {
      GameObject summaryDisplay = GameObject.Find("/ Summary Display(Clone)"); 
      GameObject.Destroy(summaryDisplay.GetComponent<MeshCollider>());
   }

   protected string m_filter = string.Empty;

   protected void OnGUI()
   {
      // counter numbers the entries that pass the filter, in drawing order. next lasts only for
      // this OnGUI call.
      int counter = 0;
      bool next = false;
      GUIStyle labelStyle = new GUIStyle(GUI.skin.button);
      labelStyle.wordWrap = true;
      labelStyle.alignment = TextAnchor.MiddleLeft;
      GUILayout.BeginArea(new Rect(0f, 0f, 400f, 32f));
      GUILayout.BeginHorizontal(GUI.skin.box);
      if(m_hidden)
      {
         GUILayout.FlexibleSpace();
         if(GUILayout.Button("Show", GUILayout.MaxWidth(100)))
         {
            m_hidden = false;
         }
      }
      else
      {
         if (GUILayout.Button("Popups"))
         {
            this.m_mode = LocalTextTester.LocalTextTesterMode.POPS;
            this.m_scrollPos = new Vector2(0f, 0f);
            m_last = -1;
         }
         if ( GUILayout.Button("Subtitles"))
         {
            this.m_mode = LocalTextTester.LocalTextTesterMode.SUBS;
            this.m_scrollPos = new Vector2(0f, 0f);
            m_last = -1;
         }
         if ( GUILayout.Button("Objects"))
         {
            this.m_mode = LocalTextTester.LocalTextTesterMode.OBJS;
            this.m_scrollPos = new Vector2(0f, 0f);
            m_last = -1;
         }         
         // Selects the entry after m_last during this pass. When m_last is -1, the first entry
         // (counter 0) matches because counter - 1 equals m_last.
         if ( GUILayout.Button("Next"))
         {
            next = true;
         }         
         if ( GUILayout.Button("Reload"))
         {
            LocalText.RequestReload();
         }
         if ( GUILayout.Button("Hide"))
         {
            this.m_hidden = true;
         }
      }
      GUILayout.EndHorizontal();
      GUILayout.EndArea();
      if(!m_hidden)
      {
         GUILayout.BeginArea(new Rect(0f, 40f, 500f, 500f));
         GUILayout.BeginVertical(GUI.skin.box);
         GUILayout.BeginHorizontal();
         GUILayout.Label("Filter:", GUILayout.Width(75));
         string old = m_filter;
         m_filter = GUILayout.TextField(m_filter);
         if(old != m_filter)
         {
            m_last = -1;
         }	
         GUILayout.EndHorizontal();
         this.m_scrollPos = GUILayout.BeginScrollView(this.m_scrollPos);
         switch (this.m_mode)
         {
            case LocalTextTester.LocalTextTesterMode.POPS:
               GUILayout.Label("Popups");
               foreach (PopupMessage popupMessage in this.m_popups)
               {
                  string text = LocalText.Get(popupMessage.key.InterpretEscapeStrings());
                  
                  // string.Contains returns true for an empty filter, so an empty filter lists
                  // every entry.
                  if(text.Contains(m_filter))
                  {
                     if(m_last == counter)
                     {
                        GUI.color = Color.green;
                     }
                     // Clearing next after a match keeps later entries in the same pass from also
                     // being picked.
                     if (GUILayout.Button(text, labelStyle) || (next && m_last == (counter-1)))
                     {
                        PopupMessageDisplay.ShowMessage(popupMessage);
                        m_last = counter;
                        next = false;
                     }
                     GUI.color = Color.white;
                     counter++;
                  }
               }
               break;
            case LocalTextTester.LocalTextTesterMode.SUBS:
               GUILayout.Label("Subtitles");
               foreach (SubtitledAudio subtitledAudio in this.m_subtitles)
               {
                  SubtitleLine[] lines = subtitledAudio.lines;
                  for (int j = 0; j < lines.Length; j++)
                  {
                     SubtitleLine subtitleLine = lines[j];
                     string text = LocalText.Get(subtitleLine.text);
                     if(text.Contains(m_filter))
                     {
                        if(m_last == counter)
                        {
                           GUI.color = Color.green;
                        }
                        if (GUILayout.Button(text, labelStyle) || (next && m_last == (counter-1)))
                        {
                           // Wraps the single translated line in a new SubtitledAudio that shows
                           // it from 0 to 1200 seconds.
                           SubtitledAudio shownSubtitle = (SubtitledAudio)ScriptableObject.CreateInstance(typeof(SubtitledAudio));
                           shownSubtitle.lines = new SubtitleLine[1];
                           shownSubtitle.lines[0] = new SubtitleLine();
                           shownSubtitle.lines[0].text = text;
                           shownSubtitle.lines[0].startTime = 0f;
                           shownSubtitle.lines[0].endTime = 1200f;
                           Subtitles.PlaySubtitle(shownSubtitle);
                           m_last = counter;
                           next = false;
                        }
                        GUI.color = Color.white;
                        counter++;
                     }
                  }
               }
               break;
            case LocalTextTesterMode.OBJS:
               GUILayout.Label("OBJS");
               foreach (HOSceneKeys sceneKeys in this.m_hoKeys)
               {
                  // uniqueKeys is rebuilt for each scene, so a key shared by two scenes is listed
                  // once for each of them.
                  List<string> uniqueKeys = new List<string>();
                  foreach (string key in sceneKeys.keys)
                  {
                     if (!uniqueKeys.Contains(key))
                     {
                        uniqueKeys.Add (key);
                        string text = LocalText.Get(key);
                        if (text.Contains (m_filter))
                        {
                           if (m_last == counter)
                           {
                              GUI.color = Color.green;
                           }
                           if (GUILayout.Button (text, labelStyle) || (next && m_last == (counter - 1)))
                           {
                              this.m_hoLabel.Clear ();
                              // Adds the text once per occurrence of the key in this scene. For
                              // example, a key listed three times is added three times before
                              // UpdateName.
                              for (int count = Array.FindAll(sceneKeys.keys, s=>s == key).Length; count > 0; count--)
                              {
                                 this.m_hoLabel.Add (text);
                              }
                              this.m_hoLabel.UpdateName ();
                              m_last = counter;
                              next = false;
                           }
                           counter++;
                           GUI.color = Color.white;
                        }
                     }
                  }
               }
               break;
         }
         GUILayout.EndScrollView();
         GUILayout.EndVertical();
         GUILayout.EndArea();
      }
      if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 100, 100f, 50f), "Fullscreen"))
      {
         Screen.fullScreen = !Screen.fullScreen;
      }
      if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 50, 100f, 50f), "Exit"))
      {
         Application.Quit();
      }
   }
}

/// <summary>
/// Serializable, so the keys array can be edited in the inspector as part of m_hoKeys.
/// </summary>
[Serializable]
public class HOSceneKeys
{
   public string[] keys;
}
