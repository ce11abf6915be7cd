using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the host does, on a fresh engine, with the given save on the server.</summary>
    public static class TestGame
    {
        /// <summary>Warnings, errors and exceptions the game logged since the start.</summary>
        public static readonly List<string> Problems = new List<string>();

        public static string Save(string name) => Path.Combine(System.AppContext.BaseDirectory, "GameServer", "Saves", name);

        public static void Start(string saveFile = null)
        {
            Engine.Reset();
            Problems.Clear();
            Debug.Sink = (type, text) => { if (type != LogType.Log) Problems.Add(type + ": " + text); };
            PlayerPrefs.FilePath = null;
            GameServer.Server.Instance = new GameServer.Server { SaveFilePath = saveFile };
            Player.Program.Start();
        }

        public static MapObjectController MapObject(string uid) => TileMapController.Instance.Map.GetMapObjectForUid(uid);

        /// <summary>The floor tile at a map cell, or null.</summary>
        public static TileController Tile(int x, int y) =>
            Object.FindObjectsOfType<TileController>().SingleOrDefault(t => t.State.GetMapSnapPosition() == new Vector2(x, y));

        /// <summary>The requests of a type the server stand-in received, as it logs them.</summary>
        public static string[] Requests(string type) =>
            GameServer.Server.Instance.Requests.Where(r => r.Type == type).Select(r => r.ToString()).ToArray();
    }
}
