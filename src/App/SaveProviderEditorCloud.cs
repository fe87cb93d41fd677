/*
 * Simulates a cloud save provider in the Unity editor by storing each key as a local file with an
 * "_editor_cloud" suffix in the persistent data folder. Init creates the folder and reports
 * initialization after 3 seconds, with the activate flag as the result, so turning activate off
 * makes initialization report failure. Reads and writes are synchronous file operations that
 * report through their callbacks.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System;
using System.IO;
using LorvaTor;

namespace App
{
    public class SaveProviderEditorCloud : SaveProvider
    {
        public bool activate = true;
        [ReadOnly]
        public string fileFolder = string.Empty;

        public SaveProviderEditorCloud()
        {}

        public override bool IsAvailable()
        {
            return Application.isEditor;
        }

        string GetFilePath(string key)
        {
            // Key "slot" maps to fileFolder + "slot_editor_cloud".
            return fileFolder + key + "_editor_cloud";
        }

        public bool Exist(string filename)
        {
            // Exist and Delete take a raw filename, without the suffix that GetFilePath adds.
            return File.Exists(fileFolder+filename);
        }

        public void Delete(string filename)
        {
            File.Delete(fileFolder+filename);
        }

        public override void Init()
        {
            fileFolder = Application.persistentDataPath + "/";
            Directory.CreateDirectory(fileFolder);

            UI.Animations.DelayCallTo(()=> {
                InitializationComplete(activate);
            }, 3f, this.transform);
        }

        public override void ReadSave(string key, Action<SaveProvider, byte[]> onRead)
        {
            // Recuperation du fichier
            byte[] bytes = null;
            try
            {
                // OpenOrCreate creates an empty file for an unknown key, and its zero length
                // leaves bytes null, so a missing save reads as null.
                using(FileStream file = File.Open(GetFilePath(key), FileMode.OpenOrCreate))
                {
                    if(file.Length > 0)
                    {
                        var reader = new BinaryReader(file);
                        bytes = reader.ReadBytes((int)file.Length);
                    }
                    file.Close();
                }
            }
            catch
            {
                Debug.LogError("Can't read file "+GetFilePath(key));
            }
            // onRead runs even after a failed read, with null.
            onRead(this, bytes);
        }

        public override void WriteSave(string key, byte[] bytes, Action<SaveProvider> onWrite = null)
        {
            try
            {
                using (FileStream fs = File.Create(GetFilePath(key)))
                {
                    // File.Create truncates an existing file, so each write replaces the whole
                    // save.
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                }

                // onWrite runs only when the write succeeded; after an exception the error is
                // logged and the callback is not called.
                if(onWrite != null)
                    onWrite(this);
            }
            catch
            {
                Debug.LogError("Can't write file "+GetFilePath(key));
            }
        }
    }
}
