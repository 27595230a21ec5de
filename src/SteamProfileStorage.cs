using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Xml;

using ManagedSteam;
using ManagedSteam.CallbackStructures;


/// <summary>
/// Keeps each profile as an XML file named "profile&lt;id&gt;.dat" in Steam Cloud.
/// </summary>
public class SteamProfileStorage : IProfileStorage {
    public PlayerProfile LoadProfile(string id) {
        PlayerProfile profile = new PlayerProfile();
        profile.id = id;
        string filename = "profile" + id + ".dat";
        if (cloud.Exists(filename)) {
            int size = cloud.GetSize(filename); //in bytes
            XmlSerializer serializer = new XmlSerializer(typeof(PlayerProfile));

            IntPtr buffer = Marshal.AllocHGlobal(size);
            try {
                // The return value 'read' goes unused. The stream covers the full size that was
                // reported, so a short read would leave the tail of the buffer uninitialised.
                int read = cloud.Read(filename, buffer, size);

                unsafe
                {
                    //create memory stream with a literal pointer to our data. Hacky but fast.
                    byte* ptr = (byte*)buffer.ToPointer();
                    // the streams are closed when done, also when the xml cannot be read
                    using (UnmanagedMemoryStream bufferStream = new UnmanagedMemoryStream(ptr, size))
                    using (XmlReader xmlReader = XmlReader.Create(bufferStream))
                    {
                        // if the xml we read can be deserialized
                        if (serializer.CanDeserialize(xmlReader))
                            profile = serializer.Deserialize(xmlReader) as PlayerProfile;
                    }
                }
            } catch (Exception ex) {
                // A damaged file loads no profile.
                Debug.Log(ex);
                return null;
            } finally {
                // free up unmanaged data
                Marshal.FreeHGlobal(buffer);
            }

            // unlock any locked achievements
            foreach (AchievementInfo ai in profile.achievements)
                if (ai.progress >= 1)
                    steam.Stats.SetAchievement(ai.achievement.platformId);
        } else {
            Debug.Log("FILE DOES NOT EXIST IN THE CLOUD");
        }

        return profile;
    }

    public bool SaveProfile(PlayerProfile profile) {
        // get the profile id
        string profileId = profile.id;

        // get playerprofile serializer
        XmlSerializer serializer = new XmlSerializer(typeof(PlayerProfile));

        // default to failure
        bool success = false;
        try {
            // create a dummyhack memorystream and a writer to get the size of information to save
            MemoryStream ms = new MemoryStream();
            XmlWriter sizingWriter = XmlWriter.Create(ms);
            serializer.Serialize(sizingWriter, profile);
            sizingWriter.Flush();

            // allocate unmanaged objects at this size
            IntPtr buffer = Marshal.AllocHGlobal((int)ms.Length);
            
            unsafe
            {
                // create literal pointer to write data to
                byte* ptr = (byte*)buffer.ToPointer();
                UnmanagedMemoryStream bufferStream = new UnmanagedMemoryStream(ptr, ms.Length, ms.Length, FileAccess.ReadWrite);
                
                // xml writer to the unmanaged literal pointer
                XmlWriter bufferWriter = XmlWriter.Create(bufferStream);
                
                // write the profile to the unmanaged pointer stream
                serializer.Serialize(bufferWriter, profile);
                
                // flush writer to commit it to the stream
                bufferWriter.Flush();
                
                // reset stream position for safety
                bufferStream.Position = 0;

                // save to the cloud using our literal pointer (size is in bytes)
                success = cloud.Write("profile" + profileId + ".dat", buffer, (int)ms.Length);

                // close all streams
                sizingWriter.Close();
                bufferWriter.Close();
                ms.Close();
                bufferStream.Close();
            }

            // free unmanaged resources
            Marshal.FreeHGlobal(buffer);
        } catch (Exception ex) {
            // On an exception the buffer is not freed.
            Debug.Log(ex);
            return false;
        }

        return success;
    }

    private ManagedSteam.Steam steam {
        get { return Steamworks.SteamInterface; }
    }

    private ICloud cloud {
        get { return Steamworks.SteamInterface.Cloud; }
    }
}
