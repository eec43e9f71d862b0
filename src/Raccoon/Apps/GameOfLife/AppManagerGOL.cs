/*
 * Keeps one lazily created, shared roster of Game of Life players and keeps each car color used by
 * only one player. Players join through either AddPlayer overload or through AddEmptyPlayer, which
 * picks an unused random color and a localised, numbered name. The roster can then be shuffled,
 * cleared, or have its scores reset. Static helpers map a PlayerColor to the Unity Color used to
 * draw it.
 */
using JalvaNor.Platypus.Localisation;
using JalvaNor.Platypus.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class AppManagerGOL
    {
        static AppManagerGOL instance;
        List<CharacterData> playersData = new List<CharacterData>();

        public static AppManagerGOL Instance
        {
            get
            {
                // The single instance is built on the first read of Instance and reused after
                // that.
                if (instance == null)
                {
                    instance = new AppManagerGOL();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so entries added through it skip the color
        /// check in AddPlayer.
        /// </summary>
        public List<CharacterData> PlayersData { get { return playersData; } }

        public bool AddPlayer(string name, PlayerColor color)
        {
            CharacterData newPlayer = new CharacterData();
            newPlayer.Name = name;
            newPlayer.CarColor = color;
            return AddPlayer(newPlayer);
        }

        public bool AddPlayer(CharacterData newPlayer)
        {
            // A taken color rejects the player, and the list stays unchanged.
            if (PlayerColorExists(newPlayer.CarColor))
                return false;

            playersData.Add(newPlayer);
            return true;
        }

        public CharacterData AddEmptyPlayer()
        {
            var player = new CharacterData()
            {
                CarColor = RandomFreePlayerColor(),
                CardScore = 0,
                GameScore = 0,
                Name = LanguageManager.Instance.GetLocalisedString("gameOfLife.pName"),
                Pegs = new PegType[6],
                WinScore = 0
            };
            // The localised text is used as a composite format string. If it holds {0} and two
            // players already exist, {0} becomes "3".
            player.Name = FormatString(player.Name, new[] { (playersData.Count + 1).ToString() });

            // The result is ignored because RandomFreePlayerColor already chose an unused color.
            AddPlayer(player);

            return player;
        }

        string FormatString(string format, string[] args)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat(format, args);
            return builder.ToString();
        }

        public bool RemovePlayer(CharacterData player)
        {
            return playersData.Remove(player);
        }

        public void ClearPlayers()
        {
            playersData.Clear();
        }

        /// <summary>
        /// PreviousScore is reset along with the other scores, while names, colors and pegs are
        /// kept.
        /// </summary>
        public void ClearPlayerScore()
        {
            foreach (var p in playersData)
            {
                p.PreviousScore = 0;
                p.CardScore = 0;
                p.GameScore = 0;
                p.WinScore = 0;
            }
        }

        public void ShufflePlayers()
        {
            playersData.Shuffle();
        }

        public bool PlayerColorExists(PlayerColor color)
        {
            CharacterData player = GetPlayerByColor(color);
            return player != null ? true : false;
        }

        public PlayerColor RandomFreePlayerColor()
        {
            Array allPlayerColors = Enum.GetValues(typeof(PlayerColor));
            PlayerColor randomColor;

            // Draws again until a color not held by any player comes up. If every PlayerColor
            // value is taken, this loop never ends.
            do
            {
                // The integer Range excludes its upper bound, so the index runs from 0 to Length -
                // 1.
                randomColor = (PlayerColor)allPlayerColors.GetValue(UnityEngine.Random.Range(0, allPlayerColors.Length));
            }
            while (PlayerColorExists(randomColor));

            return randomColor;
        }

        public bool IsValidName(string name)
        {
            // Only more than one match makes the name invalid. A name that only the player being
            // checked holds gives one match and still counts as valid.
            return playersData.FindAll((CharacterData obj) => obj.Name == name).Count > 1 ? false : true;
        }

        CharacterData GetPlayerByColor(PlayerColor color)
        {
            // Find returns null when no player has the color, and PlayerColorExists relies on
            // that.
            return playersData.Find((CharacterData obj) => obj.CarColor == color);
        }

        public static PlayerColor RandomPlayerColor()
        {
            Array allPlayerColors = Enum.GetValues(typeof(PlayerColor));
            // Unlike RandomFreePlayerColor, this ignores the roster and may return a color already
            // in use.
            return (PlayerColor)allPlayerColors.GetValue(UnityEngine.Random.Range(0, allPlayerColors.Length));
        }

        public static Color PlayerColorColor(PlayerColor color)
        {
            switch (color)
            {
                case PlayerColor.Blue:
                    return new Color() { r = 0.2f, g = 0.53f, b = 1f, a = 1f };
                case PlayerColor.Green:
                    return new Color() { r = 0.34f, g = 0.73f, b = 0.2f, a = 1 };
                case PlayerColor.Orange:
                    return new Color() { r = 0.98f, g = 0.52f, b = 0.11f, a = 1 };
                case PlayerColor.Pink:
                    return new Color() { r = 1f, g = 0.34f, b = 0.68f, a = 1f };
                case PlayerColor.Red:
                    return new Color() { r = 0.83f, g = 0.09f, b = 0.19f, a = 1f };
                case PlayerColor.Yellow:
                    return new Color() { r = 0.96f, g = 0.85f, b = 0.06f, a = 1f };
                // Unlisted values fall back to the same color as Blue.
                default:
                    return new Color() { r = 0.2f, g = 0.53f, b = 1f, a = 1f };
            }
        }
    }
}
