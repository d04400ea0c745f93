/*
 * Keeps the player's persistent progress as one dictionary of named float values, reached through
 * a single shared instance created on first use. Typed properties read and write that dictionary
 * through the string indexer, and some setters apply game rules: height resets, a coin cap and a
 * play counter. Restore must be called before any stored value is read, because the dictionary is
 * only created there or in CreateDefaultGameModel. Save writes the dictionary to a storage file,
 * and Restore reads it back in the same order.
 */
using System;
using WaveEngine.Common.IO;
using WaveEngine.Framework.Services;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SaveThePrincessProject.Managers
{
    public class GameModel
    {
        protected const string filename = "game.model";

        protected const string currentHeightKey = "currentHeight";

        protected const string highestHeightKey = "highestHeight";

        protected const string currentCoinKey = "currentCoinHeight";

        protected const string totalCoinsKey = "totalCoins";

        protected const string numberOfTriesKey = "numberOfTries";

        protected const string numberOfMatchPlayedKey = "numberOfMatchPlayed";

        private Dictionary<string, float> values;

        private static GameModel instance;

        private GameModel()
        {

        }

        public static GameModel Instance
        {
            get
            {
                // Created on first access without locking; the new instance has no dictionary
                // until Restore is called.
                if (instance == null)
                {
                    instance = new GameModel();
                }
                return instance;
            }
        }

        public float CurrentHeight
        {
            get
            {
                return this[GameModel.currentHeightKey];
            }
            set
            {
                // Heights of 5 or less count as a restart: the current height goes to 0, and the
                // highest height and the tries count are left untouched.
                if (value <= 5)
                {
                    this[GameModel.currentHeightKey] = 0;

                    return;
                }

                // Within a run the current height only rises. Example: stored 12, highest 20, set
                // 25 gives current 25, tries reset to 0, match count plus one and highest 25; a
                // later set of 8 leaves current at 25.
                var storedHeight = this[GameModel.currentHeightKey];
                this[GameModel.currentHeightKey] = Math.Max(storedHeight, value);

                if (value > this.HighestHeight)
                {
                    this.NumberOfTries = 0;
                    this[GameModel.highestHeightKey] = value;
                }
            }
        }

        public bool isPhone {
            get{
                // The aspect ratio is scaled by 100 and truncated, so a ratio of 0.6667 becomes
                // 66; the three checks compare against fixed truncated values.
                int screenDimension = (int)(100f * WaveServices.Platform.AspectRatio);
                return (screenDimension == 66);
            }
        }

        public bool isPhone5 {
            get{
                int screenDimension = (int)(100f * WaveServices.Platform.AspectRatio);
                return (screenDimension == 56);
            }
        }

        public bool isPad {
            get{
                int screenDimension = (int)(100f * WaveServices.Platform.AspectRatio);
                return (screenDimension == 75);
            }
        }

        public int NumberOfTries
        {
            get
            {
                return (int)this[GameModel.numberOfTriesKey];
            }

            set
            {
                // Every assignment, including the reset to 0 from CurrentHeight, also adds one to
                // the match counter.
                this[GameModel.numberOfTriesKey] = value;
                this[GameModel.numberOfMatchPlayedKey]++;
            }
        }

        public int NumberOfMatchPlayed
        {
            get
            {
                return (int)this[GameModel.numberOfMatchPlayedKey];
            }
        }

        public float HighestHeight
        {
            get
            {
                return this[GameModel.highestHeightKey];
            }
        }

        public float TotalCoins
        {
            get
            {
                return this[GameModel.totalCoinsKey];
            }

            set
            {
                // Values above 10000 are clamped to 10000; smaller ones are stored as given.
                this[totalCoinsKey] = Math.Min(value, 10000);
            }
        }

        public float this[string key]
        {
            get
            {
                // Throws KeyNotFoundException for a key that was never stored, because the
                // dictionary indexer getter is used.
                return this.values[key];
            }

            set
            {
                this.values[key] = value;
            }
        }

        public void Save()
        {
            Stream stream = WaveServices.Storage.CreateStorageFile(GameModel.filename);
            BinaryWriter writer = new BinaryWriter(stream);
            // The layout is the entry count as an Int32, then each key as a length-prefixed string
            // and each value widened to a double; Restore reads in exactly this order.
            writer.Write(this.values.Count);
            foreach (var kv in this.values)
            {
                writer.Write(kv.Key);
                writer.Write((double)kv.Value);
            }
            writer.Flush();
            stream.Close();
        }

        public void Restore()
        {
            bool exists = WaveServices.Storage.ExistsStorageFile(GameModel.filename);

            if (exists)
            {
                // Any failure while reading, such as a truncated file, replaces the whole model
                // with defaults.
                try
                {
                    Stream stream = WaveServices.Storage.OpenStorageFile(GameModel.filename, WaveEngine.Common.IO.FileMode.Open);
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        int count = reader.ReadInt32();
                        this.values = new Dictionary<string, float>(count);
                        for (int i = 0; i < count; i++)
                        {
                            string key = reader.ReadString();
                            // Values were written as doubles, so they are read as doubles and
                            // narrowed back to float.
                            float value = (float)reader.ReadDouble();
                            this.values.Add(key, value);
                        }
                        stream.Close();
                    }
                }
                catch (Exception)
                {
                    this.CreateDefaultGameModel();
                }
            }
            else
            {
                this.CreateDefaultGameModel();
            }
        }

        protected void CreateDefaultGameModel()
        {
            this.values = new Dictionary<string, float>();
            // Seeds all six keys with 0, so every key-backed getter finds its entry.
            this.values[GameModel.currentHeightKey] = this.values[GameModel.highestHeightKey] = 0;
            this.values[GameModel.currentCoinKey] = this.values[GameModel.totalCoinsKey] = 0;
            this.values[GameModel.numberOfTriesKey] = this.values[GameModel.numberOfMatchPlayedKey] = 0;
        }
    }
}
