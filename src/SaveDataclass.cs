/*
 * Keeps the player's progress (unlocked level types, high scores, points and settings) in static
 * fields and stores them as one XML-serialized SaveFileData in Hatland.sav. The ScreenManager
 * entry points LoadData and CommitChanges use a cached StorageContainer when there is one.
 * Otherwise they open the storage device selector, and the asynchronous callbacks open a container
 * and pass it to the container overload chosen by the isLoading flag. A null device or container
 * turns saving off for the rest of the run and shows a popup. Callers change the static fields and
 * then call CommitChanges to write them.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    public struct ScoreResult
    {
        public float distance { get; set; }

        public int distancePoints { get; set; }

        public DateTime time { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Formats distance, points and time for display; name is not part of the text.
        /// </summary>
        public string ToString()
        {
            return "distance: " + distance + " - Points: " + distancePoints + " @" + time;
        }
    }
    public struct SaveFileData
    {
        public List<string> unlockedLevelTypes { get; set; }

        public List<ScoreResult> highScores { get; set; }

        public long points { get; set; }

        public SettingsStruct settings { get; set; }
    }
    public class SaveData
    {
        /// <summary>
        /// Preferences to the Buttons that unlocked/locks particular game modes
        /// </summary>
        public static List<string> unlockedLevelTypes = new List<string>();
        /// <summary>
        /// High Score List
        /// </summary>
        public static List<ScoreResult> highScores = new List<ScoreResult>();
        /// <summary>
        /// Points Used To Unlock Game Modes
        /// </summary>        
        public static long points = 0;

        /// <summary>
        /// Picks what getStorageContainerResult does once a container opens: true runs
        /// CommitChanges, false runs LoadData. CommitChanges sets it on every call, while LoadData
        /// clears it only when it opens the selector.
        /// </summary>
        private static bool isLoading = false;
        /// <summary>
        /// The first non-null container received, reused by both entry points so the selector is
        /// shown only until one opens.
        /// </summary>
        private static StorageContainer storageContainer = null;
        /// <summary>
        /// Set when a null container arrives; after that both ScreenManager entry points return at
        /// once and nothing is read or written.
        /// </summary>
        private static bool notSaving = false;
        public static void LoadData(ScreenManager sman)
        {
            screenManager = sman;
            if (notSaving)
            {
                return;
            }
            if (storageContainer != null)
            {
                LoadData(storageContainer);
            }
            else
            {
                isLoading = false;
                StorageDevice.BeginShowSelector(sman.controllingPlayer,
                 new AsyncCallback(getStorageDeviceResult), "StorageDeviceSelection");
            }
        }
        public static void LoadData(StorageContainer container)
        {
            try
            {
                if (container != null)
                {
                    storageContainer = container;
                }
                else
                {
                    notSaving = true;
                    screenManager.ShowPopup("No Memory Device\nWasSelected!\nProgress will not\nBe saved!");
                    return;
                }
                using Stream stream = container.OpenFile("Hatland.sav", FileMode.Open);
                
                // Read the XML data from the stream back into the object.
                XmlSerializer serializer = new XmlSerializer(typeof(SaveFileData));
                // The loaded values replace the in-memory lists outright rather than merging with
                // them.
                SaveFileData saveData = (SaveFileData)serializer.Deserialize(stream);
                unlockedLevelTypes = saveData.unlockedLevelTypes;
                highScores = saveData.highScores;
                points = saveData.points;
                Settings.s = saveData.settings;

                stream.Close();
            }
            catch (FileNotFoundException e)
            {
                System.Console.WriteLine(e);
                // A missing save file resets only the settings to defaults; the lists and points
                // keep their current values.
                Settings.s = new SettingsStruct(true);
            }
            catch (Exception e)
            {
                // Other failures are only logged; if deserializing fails, none of the fields above
                // change.
                System.Console.WriteLine(e);
            }
        }

        public static void CommitChanges(ScreenManager sman)
        {
            screenManager = sman;
            isLoading = true;
            if (notSaving)
            {
                return;
            }
            if (storageContainer != null)
            {
                CommitChanges(storageContainer);
            }
            else
            {
                StorageDevice.BeginShowSelector(sman.controllingPlayer,
                 new AsyncCallback(getStorageDeviceResult), "StorageDeviceSelection");
            }            
        }

        public static void CommitChanges(StorageContainer container)
        {
            try
            {
                if (container != null)
                {
                    // Only the first container is cached; a different one passed later is written
                    // to but not kept.
                    if(storageContainer == null)
                        storageContainer = container;
                }
                else
                {
                    notSaving = true;
                    screenManager.ShowPopup("No Memory Device\nWasSelected!\nProgress will not\nBe saved!");
                    return;
                }

                /**************** WRITE DATA FILE*******************/
                SaveFileData dataBundle = new SaveFileData();
                // The bundle refers to the same list instances as the statics, so it writes their
                // contents as they stand now.
                dataBundle.highScores = highScores;
                dataBundle.points = points;
                dataBundle.unlockedLevelTypes = unlockedLevelTypes;
                dataBundle.settings = Settings.s;

                using Stream stream = container.OpenFile("Hatland.sav", FileMode.Create);

                // Convert the object to XML data and put it in the stream.
                XmlSerializer serializer = new XmlSerializer(typeof(SaveFileData));
                // The file was opened with FileMode.Create, so this write replaces any earlier
                // save completely.
                serializer.Serialize(stream, dataBundle);

                stream.Close();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Level File Corrupted -- Wiping \n" + e);
                // With the file deleted after a failed write, the next LoadData finds no file and
                // falls back to default settings.
                if (container != null && !container.IsDisposed)
                {
                    container.DeleteFile("Hatland.sav");
                }
            }
        }
        static void getStorageDeviceResult(IAsyncResult result)
        {
            Utils.device = StorageDevice.EndShowSelector(result);
            // A cancelled selector gives no device, which turns saving off as a missing
            // container does. A disconnected device opens no container, so the requested load
            // or save never happens.
            if (Utils.device == null)
                getStorageContainerResult(null);
            else if (Utils.device.IsConnected)
            {
                Utils.device.BeginOpenContainer("Hatland", new AsyncCallback(getStorageContainerResult), "StorageContainerSelection");
            }
        }
        static void getStorageContainerResult(IAsyncResult result)
        {
            // Reached with a null result when no device was chosen; the null container then turns
            // saving off in whichever overload runs.
            StorageContainer container = Utils.device == null ? null : Utils.device.EndOpenContainer(result);
            if (isLoading)
            {
                CommitChanges(container);
            }
            else
            {
                LoadData(container);
            }
        }

        /// <summary>
        /// Set by the ScreenManager entry points and used by the container overloads for the popup,
        /// so an entry point must run before a callback reaches them.
        /// </summary>
        private static ScreenManager screenManager;

        /// <summary>
        /// Adds 500 points and another "All" entry on each call without saving; CommitChanges is
        /// needed to keep them.
        /// </summary>
        public static void unlockAll()
        {
            points += 500;
            SaveData.unlockedLevelTypes.Add("All");
        }
    }
}
