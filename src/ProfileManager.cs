/*
 * A static registry of user profiles, each stored as a numbered subfolder of a profiles directory
 * under Paths.GameAppDataPath. The folder path and the profile array are built lazily on first
 * access. RefreshProfiles rebuilds the array from disk and deletes corrupted folders.
 * SetCurrentProfile notifies registered dependents before loading the chosen profile's data.
 * CreateProfile writes a new folder and then reloads the list to return the new profile.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Provides save paths for profile data.
/// </summary>
public static class ProfileManager
{
    /// <summary>
    /// The full path to the profiles folder.
    /// </summary>
    public static string ProfilesPath
    {
        get { 
            // The path is computed once and cached, and the directory is created on that first
            // access.
            if (m_profilesPath == null)
            {
                m_profilesPath = Paths.GameAppDataPath + "profiles" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(m_profilesPath))
                {
                    Directory.CreateDirectory(m_profilesPath);
                }
            }
            return m_profilesPath;
        }
    }
    private static string m_profilesPath;
    
    public static void RegisterDependent(IProfileDependent dependent)
    {
        Dependents.Add(dependent);
    }
    
    private static List<IProfileDependent> Dependents
    {
        get
        {
            if (m_dependents == null)
            {
                m_dependents = new List<IProfileDependent>();
            }
            return m_dependents;
        }
    }
    
    private static List<IProfileDependent> m_dependents;
    
    public static UserProfile[] Profiles
    {
        get 
        { 
            if (m_profiles == null)
            {
                RefreshProfiles();
            }
            return m_profiles;
        }
    }
    
    public static UserProfile CurrentProfile
    {
        get
        {
            return m_currentProfile;
        }
    }
    public static void SetCurrentProfile(UserProfile profile)
    {
        m_currentProfile = profile;
        
        // dependents will use this to determine when a profile is reset
        if (m_currentProfile != null)
        {
            // Dependents are reset before Load reads the new profile's files. A null profile only
            // clears the current profile, with no notification or load.
            for (int i = 0; i < Dependents.Count; ++i)
            {
                Dependents[i].ProfileReset();
            }
            profile.Load();
        }

    }
    
    private static UserProfile m_currentProfile;
    
    private static UserProfile[] m_profiles;
    
    public static UserProfile CreateProfile(string name)
    {
        // A name that is already in use returns null, and nothing is written.
        if (Array.Exists<UserProfile>( Profiles, 
            delegate(UserProfile up) 
            {
                return up.Name == name;
            }) )
        {
            return null;
        }
        
        int index = 0;
        
        // This picks the lowest unused folder number. With folders 0, 1 and 3 present, index stops
        // at 2.
        while (Directory.Exists(ProfilesPath + index))
        {
            ++index;
        }
        Directory.CreateDirectory(ProfilesPath + index);
        File.WriteAllText(ProfilesPath + index + Path.DirectorySeparatorChar + "vars.txt", string.Empty);
        File.WriteAllText(ProfilesPath + index + Path.DirectorySeparatorChar + "journal.txt", string.Empty);
        // id.txt stores the profile name. UserProfile reads this file and marks the profile
        // Corrupted when it is missing.
        File.WriteAllText(ProfilesPath + index + Path.DirectorySeparatorChar + "id.txt", name);
        
        RefreshProfiles(); // so that the new profile is loaded
        UserProfile newProfile = Array.Find(Profiles, delegate(UserProfile p) { return p.Name == name; });
        return newProfile;
    }
    
    public static void RefreshProfiles()
    {
        string[] dirs = Directory.GetDirectories(ProfilesPath);
        
        m_profiles = new UserProfile[dirs.Length];
        for (int i = 0; i < m_profiles.Length; ++i)
        {
            m_profiles[i] = new UserProfile(dirs[i]);
        }
        EnsureProfilesValid();
    }

    public static UserProfile GetStartingProfile()
    {
        // last.txt holds a profile name. The result is null when that file is absent or no loaded
        // profile has a matching name.
        if (!File.Exists(ProfilesPath + "last.txt"))
        {
            return null;
        }
        
        string lastActiveProfile = File.ReadAllText(ProfilesPath + "last.txt");
        foreach (UserProfile up in Profiles)
        {
            if (up.Name == lastActiveProfile)
            {
                return up;
            }
        }
        return null;
    }
    
    public static void EnsureProfilesValid()
    {
        UserProfile[] invalidProfiles = Array.FindAll(m_profiles, (UserProfile up) => up.Corrupted);
        m_profiles = Array.FindAll(m_profiles, (UserProfile up) => !up.Corrupted);
        
        if (invalidProfiles.Length > 0)
        {
            Debug.LogWarning("Deleting " + invalidProfiles.Length + " corrupt profiles.");
        }
        // Each Delete removes the folder and calls RefreshProfiles again, so m_profiles is rebuilt
        // from disk after every deletion.
        foreach (UserProfile up in invalidProfiles)
        {
            up.Delete();
        }
    }
}
