/*
 * Represents one profile folder. The constructor reads the display name from id.txt and marks the
 * profile Corrupted if that file is missing. The registered IProfileData objects are static and
 * shared by all profiles. Load and Save read or write one file per registered object, named after
 * its FileName, in this folder. Delete removes the folder, refreshes ProfileManager and clears the
 * current profile if it was this one.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Provides loading and saving services for a folder of user profile data
/// usually stored in a user's documents directory.
/// </summary>
public class UserProfile
{
    public UserProfile(string path)
    {
        DirectoryInfo dirInfo = new DirectoryInfo(path);
        
        // When the directory is missing, the constructor returns with m_path null and Corrupted
        // false.
        if (!dirInfo.Exists)
        {
            Debug.LogError("Cannot create profile in directory " + path);
            return;
        }

        m_path = path + Path.DirectorySeparatorChar;
        
        m_idFilePath = m_path + "id.txt";
        if (!File.Exists(m_idFilePath))
        {
            Corrupted = true;
            return;
        }
        
        Name = File.ReadAllText(m_idFilePath);
        
        if (Name == null)
        {
            Corrupted = true;
        }
    }
    
    public static void RegisterData(IProfileData data)
    {
        Data.Add(data);
    }
    
    protected static List<IProfileData> Data
    {
        get
        {
            if (m_data == null)
            {
                m_data = new List<IProfileData>();
            }
            return m_data;
        }
    }
    
    public string Name
    {
        get;
        private set;
    }
    
    public bool Corrupted
    {
        get;
        private set;
    }
    
    
    
    protected static List<IProfileData> m_data;
    
    public void Load()
    {
        for (int i = 0; i < Data.Count; ++i)
        {
            // Each registered object's file must already exist in the folder, because
            // File.ReadAllLines throws when it does not.
            Data[i].LoadFromStrings(
                File.ReadAllLines(m_path + Data[i].FileName + ".txt") );
        }        
    }
    
    public void Save()
    {
        for (int i = 0; i < Data.Count; ++i)
        {
            File.WriteAllLines(m_path + Data[i].FileName + ".txt",
                        Data[i].SaveToStrings());
        }   
    }
    
    /// <summary>
    /// Deletes this profile.
    /// </summary>
    public void Delete()
    {
        // just delete this directory recursively
        Directory.Delete(m_path, true);
        // Refreshing first keeps the deleted profile out of ProfileManager.Profiles before the
        // current profile is checked.
        ProfileManager.RefreshProfiles();
       
       // just in case this is the current profile, clear it
        if (ProfileManager.CurrentProfile == this)
        {
            ProfileManager.SetCurrentProfile(null);
        }
    }
    
    private string m_path;

    private string m_idFilePath;
}
