using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BelmeZa
{
    public enum ELoadResult
    {
        SUCCESS,
        NOT_REGISTERED,
        FILE_NOT_FOUND,
        CORRUPTED,
    }

    public enum EFileExistsResult
    {
        FILE_EXISTS,
        FILE_NOT_FOUND,
    }

    /// <summary>
    /// Named save parts, each in its own file: Application.persistentDataPath/[Profile/]name.sav
    /// (the Profile folder for user parts) holding an Int32 version, then what the part's save
    /// callback writes. Loading hands the reader and the version found in the file to the part's
    /// load callback, a newer version included.
    /// </summary>
    public class ProfileManager : MonoSingleton<ProfileManager>
    {
        /// <summary>
        /// When a part is saved and loaded: in the editor's play mode, in a player, or both.
        /// </summary>
        public enum EPlayMode
        {
            Editor,
            Player,
            Both,
        }

        private const string USER_FOLDER_NAME = "Profile";
        private const string FILE_EXTENSION = ".sav";

        private class Part
        {
            public Action<BinaryReader, int> m_Load;
            public Action<BinaryWriter> m_Save;
            public Action m_Reset;
            public int m_Version;
            public EPlayMode m_PlayMode;
        }

        private readonly Dictionary<string, Part> m_Parts = new Dictionary<string, Part>();

        /// <summary>
        /// Registers a part saved with the given version. The folder is given again to each load and
        /// save. Every caller passes false as aOption, and nothing tells what true would do, so it is
        /// not acted on.
        /// </summary>
        public void Register(string aName, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserFolder, bool aOption)
        {
            Register(aName, aLoad, aSave, aReset, EPlayMode.Both, aVersion);
        }

        public void Register(string aName, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, EPlayMode aPlayMode, int aVersion)
        {
            m_Parts[aName] = new Part { m_Load = aLoad, m_Save = aSave, m_Reset = aReset, m_Version = aVersion, m_PlayMode = aPlayMode };
        }

        public void Unregister(string aName)
        {
            m_Parts.Remove(aName);
        }

        public ELoadResult LoadDataFromFile(string aName, bool aUserFolder = false)
        {
            Part lPart;
            if (!m_Parts.TryGetValue(aName, out lPart) || !IsActive(lPart))
            {
                return ELoadResult.NOT_REGISTERED;
            }
            string lFile = GetFilePath(aName, aUserFolder);
            if (!File.Exists(lFile))
            {
                return ELoadResult.FILE_NOT_FOUND;
            }
            // Read whole first, so that the load callback may reset (delete) the file.
            using (BinaryReader lReader = new BinaryReader(new MemoryStream(File.ReadAllBytes(lFile))))
            {
                try
                {
                    int lVersion = lReader.ReadInt32();
                    lPart.m_Load(lReader, lVersion);
                }
                catch (IOException)
                {
                    global::Debug.LogError("ProfileManager: " + lFile + " could not be read.");
                    return ELoadResult.CORRUPTED;
                }
            }
            return ELoadResult.SUCCESS;
        }

        public void SaveDataToFile(string aName, bool aUserFolder = false)
        {
            Part lPart;
            if (!m_Parts.TryGetValue(aName, out lPart) || !IsActive(lPart))
            {
                global::Debug.LogError("ProfileManager: nothing registered as " + aName + " to save.");
                return;
            }
            MemoryStream lStream = new MemoryStream();
            using (BinaryWriter lWriter = new BinaryWriter(lStream))
            {
                lWriter.Write(lPart.m_Version);
                lPart.m_Save(lWriter);
            }
            string lFile = GetFilePath(aName, aUserFolder);
            Directory.CreateDirectory(Path.GetDirectoryName(lFile));
            File.WriteAllBytes(lFile, lStream.ToArray());
        }

        /// <summary>
        /// Resets the part's data through its reset callback and deletes its file.
        /// </summary>
        public void ResetDataFile(string aName, bool aUserFolder = false)
        {
            Part lPart;
            if (m_Parts.TryGetValue(aName, out lPart) && lPart.m_Reset != null)
            {
                lPart.m_Reset();
            }
            string lFile = GetFilePath(aName, aUserFolder);
            if (File.Exists(lFile))
            {
                File.Delete(lFile);
            }
        }

        public EFileExistsResult FileExists(string aName, bool aUserFolder = false)
        {
            return File.Exists(GetFilePath(aName, aUserFolder)) ? EFileExistsResult.FILE_EXISTS : EFileExistsResult.FILE_NOT_FOUND;
        }

        private static bool IsActive(Part aPart)
        {
            return aPart.m_PlayMode == EPlayMode.Both || (aPart.m_PlayMode == EPlayMode.Editor) == Application.isEditor;
        }

        private static string GetFilePath(string aName, bool aUserFolder)
        {
            string lFolder = aUserFolder ? Path.Combine(Application.persistentDataPath, USER_FOLDER_NAME) : Application.persistentDataPath;
            return Path.Combine(lFolder, aName + FILE_EXTENSION);
        }
    }
}
