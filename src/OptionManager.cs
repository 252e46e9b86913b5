using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// This class is a singleton Monobehaviour that watches the OptionSets and their OptionSetters, and ensures consistent values across the game.
/// </summary>
[AddComponentMenu("")]
public class OptionManager : MonoBehaviour
{
    /// <summary>
    /// Prefab path for the manager, loaded with the title-init prefabs.
    /// </summary>
    public const string kPath = "Assets/Resources/TitleInitPrefabs/_Option Manager.prefab";

    /// <summary>
    /// This dictionary contains all subscribers in a list under a key, the relevant option they're subscribed to.
    /// </summary>
    private static Dictionary<Option, List<IOptionListener>> m_listeners;
    /// <summary>
    /// This dictionary contains all active OptionSets, in the form of a dictionary to the priority number in the tuples.
    /// </summary>
    private static Dictionary<float, OptionSet> m_activeOptionSets;

    /// <summary> 
    /// Used internally to enable bulk prioritization changes to occur on longer methods without triggering frequent notifications.
    /// Should be set by StartBatching and EndBatching, as well as any bulk function.
    /// </summary>
    private static bool m_batchNotifications;
    /// <summary> 
    /// Used internally to track which options are changed in a bulk update, and notified at the EndBatching call.
    /// </summary>
    private static HashSet<Option> m_batchedOptions;
    /// <summary> 
    /// This dictionary is maintained internally as a copy of m_activeOptionSets, but guaranteed to be sorted in ascending order of priority.
    /// </summary>
    private static OptionSet[] m_sortedActiveOptionSets;

    /// <summary> 
    /// This dictionary allows us to look up all OptionSets by the scriptable object name, which is helpful for storing and loading the save file.
    /// </summary>
    private static Dictionary<string, OptionSet> m_allOptionSetsByName;

    /// <summary> 
    /// Accessor for the Options file path.
    /// </summary>
    public static string OptionsFilePath
    {
        get
        {
            return System.IO.Path.Combine(Paths.GameAppDataPath, "options.ini");
        }
    }

    public static bool Initialized { get; protected set; }

    /// <summary>
    /// This method subscribes an IOptionListener to changes to an Option ScriptableObject.
    /// </summary>
    /// <param name="option">The option we want to observe.</param>
    /// <param name="subscriber">The object to notify when the option changes.</param>
    public static void Subscribe(Option option, IOptionListener subscriber)
    {
        // Every static entry point refuses work until Awake has built the collections.
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        if (option == null)
        {
            Debug.LogError("Cannot subscribe to null option, " + subscriber.ToString());
            return;
        }

        if (!m_listeners.ContainsKey(option))
        {
            m_listeners[option] = new List<IOptionListener>();
        }

        if (!m_listeners[option].Contains(subscriber))
        {
            m_listeners[option].Add(subscriber);
        }
    }

    /// <summary>
    /// This method unsubscribes an IOptionListener to changes to an Option ScriptableObject.
    /// </summary>
    /// <param name="option">The option we want to stop observing.</param>
    /// <param name="unsubscriber">The object we want to unsubscribe.</param>
    public static void Unsubscribe(Option option, IOptionListener unsubscriber)
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        if (option == null)
        {
            Debug.LogError("Cannot unsubscribe from null option, " + unsubscriber.ToString());
            return;
        }

        if (m_listeners.ContainsKey(option))
        {
            m_listeners[option].Remove(unsubscriber);
        }
    }

    /// <summary>
    /// This method enumerates a list of subscribers to an Option, and calls their OnOptionChange method.
    /// </summary>
    /// <param name="option">The option that has changed</param>
    public static void NotifySubscribers(Option option)
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        if (m_listeners.ContainsKey(option))
        {
            // A listener that subscribes or unsubscribes during this loop throws, because the list
            // is being enumerated.
            foreach (IOptionListener sub in m_listeners[option])
            {
                sub.OnOptionChange();
            }
        }
    }

    /// <summary>
    /// This method adds a new option set to the dictionary of active OptionSets, and notifies subscribers of any option changes. 
    /// </summary>
    /// <param name="optionSet">The OptionSet object we want to add.</param>
    public static void Add(OptionSet optionSet)
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        // Opens its own batch only when none is open, so nested calls inside Load or Awake notify
        // once at the outer end.
        bool autoEndBatching = !m_batchNotifications;
        if (!m_batchNotifications)
        {
            StartBatching();
        }

        // Replacing the same priority first removes the old set, so its options are also
        // re-evaluated.
        if (m_activeOptionSets.ContainsKey(optionSet.m_priority))
            Remove(m_activeOptionSets[optionSet.m_priority]);

        m_activeOptionSets[optionSet.m_priority] = optionSet;

        foreach (OptionSetter setter in optionSet.m_setters)
        {
            // A setter with no option adds null here, and EndBatching would then call ReEvaluate
            // on null.
            m_batchedOptions.Add(setter.Relevant());
        }

        if (autoEndBatching)
            EndBatching();
    }

    /// <summary>
    /// This method removes an OptionSet from the dictionary of active OptionSets, and notifies subscribers of any option changes. 
    /// </summary>
    /// <param name="optionSet">The OptionSet object we want to remove.</param>
    public static void Remove(OptionSet optionSet)
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        bool autoEndBatching = !m_batchNotifications;

        OptionSet priorKey;
        // Removes whatever set holds that priority, even if it is not the set that was passed in.
        if (m_activeOptionSets.TryGetValue(optionSet.m_priority, out priorKey))
        {
            if (!m_batchNotifications)
            {
                StartBatching();
            }

            m_activeOptionSets.Remove(optionSet.m_priority);
            foreach (OptionSetter setter in priorKey.m_setters)
            {
                m_batchedOptions.Add(setter.Relevant());
            }

            if (autoEndBatching)
                EndBatching();
        }
    }

    /// <summary>
    /// This method starts a notification batch, collecting changed Options until EndBatching is called.
    /// </summary>
    public static void StartBatching()
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        // Clears only on the outermost start, so nested batches keep already collected options.
        if (!m_batchNotifications)
        {
            m_batchedOptions.Clear();
        }

        m_batchNotifications = true;
    }

    /// <summary>
    /// This method ends any notification batches, notifying all the subscribers to modified Options.
    /// </summary>
    public static void EndBatching()
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        // Sort our list of our active optionsets again so we can send the notifications outs efficiently

        SortActiveOptionSets();

        m_batchNotifications = false;

        foreach (Option changedOption in m_batchedOptions)
        {
            changedOption.ReEvaluate();
        }
    }

    /// <summary>
    /// This method saves the current active OptionSets to disk.
    /// </summary>
    public static void Save()
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        // Written in ascending priority; on Load, each set is added again by name, and its
        // priority decides its slot.
        string[] serializedList = new string[m_sortedActiveOptionSets.Length];
        for (int i = 0; i < serializedList.Length; i++)
        {
            serializedList[i] = m_sortedActiveOptionSets[i].name;
        }

        File.WriteAllLines(OptionsFilePath, serializedList);
    }

    /// <summary>
    /// This method loads active OptionSets from disk and adds them.
    /// </summary>
    public static void Load()
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        if (File.Exists(OptionsFilePath))
        {
            string[] deserializedList = File.ReadAllLines(OptionsFilePath);

            StartBatching();
            for (int i = 0; i < deserializedList.Length; i++)
            {
                // Unknown names are logged and skipped, so a stale file still loads the rest.
                if (m_allOptionSetsByName.ContainsKey(deserializedList[i]))
                {
                    Add(m_allOptionSetsByName[deserializedList[i]]);
                }
                else
                {
                    Debug.LogError("No Option Set found with name " + deserializedList[i]);
                }
            }
            EndBatching();
        }
    }

    /// <summary>
    /// This method performs the initial setup, loading all the master sets, active sets, and subscribers.
    /// </summary>
    protected void Awake()
    {
        m_listeners = new Dictionary<Option, List<IOptionListener>>();
        m_activeOptionSets = new Dictionary<float, OptionSet>();
        m_batchedOptions = new HashSet<Option>();
        m_allOptionSetsByName = new Dictionary<string, OptionSet>();

        // Names must be unique; a duplicate overwrites the earlier one after the error is logged.
        foreach (OptionSet set in m_masterSetList)
        {
            if (m_allOptionSetsByName.ContainsKey(set.name))
                Debug.LogError("Duplicate option set name: " + set.name);

            m_allOptionSetsByName[set.name] = set;
        }

        // Set before the calls below, which all check it.
        Initialized = true;
        StartBatching();
        // Add starting option sets
        foreach (OptionSet optionSet in m_startingSets)
        {
            Add(optionSet);
        }
        EndBatching();

        // Saved sets load after the starting sets and replace any that share a priority.
        Load();

        // All state is static, so the object is no longer needed once setup is done.
        Destroy(gameObject);
    }

    /// <summary>
    /// The list of starting OptionSets.
    /// </summary>
    public OptionSet[] m_startingSets;

    /// <summary>
    /// The list of master OptionSets.
    /// </summary>
    public OptionSet[] m_masterSetList;

    /// <summary>
    /// This method copies m_activeOptionSets into m_sortedActiveOptionSets, and sorts by the OptionSet priority numbers.
    /// </summary>
    protected static void SortActiveOptionSets()
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return; }

        m_sortedActiveOptionSets = new OptionSet[m_activeOptionSets.Count];
        m_activeOptionSets.Values.CopyTo(m_sortedActiveOptionSets, 0);

        // sort by priority

        Array.Sort(m_sortedActiveOptionSets, (OptionSet a, OptionSet b) => { return a.m_priority.CompareTo(b.m_priority); });
    }

    /// <summary>
    /// This method returns the last enumerated setter for a valid active option set.
    /// </summary>
    /// <param name="o">Option to enumerate for</param>
    /// <returns>Priority OptionSetter</returns>
    public static OptionSetter GetPrioritySetter(Option o)
    {
        if (!Initialized) { Debug.LogError("Option Manager still uninitialized!"); return null; }

        // Searches from highest priority down and returns the first setter naming the option, so
        // higher sets win.
        for (int i = m_sortedActiveOptionSets.Length - 1; i >= 0; i--)
        {
            OptionSet set = m_sortedActiveOptionSets[i];
            for (int j = 0; j < set.m_setters.Length; j++)
            {
                if (set.m_setters[j].Relevant() == o) return set.m_setters[j];
            }
        }

        return null;
    }
}
