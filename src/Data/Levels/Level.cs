/*
 * Abstract base for level goals stored as assets: each subclass subscribes to GameState events in
 * Listen, keeps its own progress and removes its handlers in Unlisten, while UI code reads
 * GetLevelInfo and can react to InfoChanged.
 */
using System;
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    public abstract class Level : ScriptableObject
    {
        [HeaderAttribute("General")]
        public string sceneName;
        [Multiline]
        public string description;

        [HeaderAttribute("Statistics")]
        public int startedTimes;
        public int reward;
        public int xpReward;

        [HeaderAttribute("Level prefabs")]
        public GameObject[] levelPrefabs;

        public abstract bool RefreshGameInfo { get; }

        public abstract void Listen(GameState state);
        public abstract void Unlisten();
        public abstract string GetLevelInfo();

        public event Action InfoChanged;

        /// <summary>
        /// Raises InfoChanged only when it has subscribers; subclasses call it after progress
        /// changes so the displayed info can refresh.
        /// </summary>
        public void LevelInfoChanged()
        {
            if (InfoChanged != null)
            {
                InfoChanged();
            }
        }
        public virtual string GetLoseMessage()
        {
            return string.Empty;
        }
    }
}
