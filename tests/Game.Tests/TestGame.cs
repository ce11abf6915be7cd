using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the host does, on a fresh engine, with the given save on the server.</summary>
    public static class TestGame
    {
        public static string DataFile(string name) => Path.Combine(System.AppContext.BaseDirectory, "Data", name);

        public static void Start(string saveFile = null)
        {
            Engine.Reset();
            PlayerPrefs.FilePath = null;
            GameServer.Server.Instance = new GameServer.Server { SaveFilePath = saveFile };
            Player.Program.Start();
        }
    }
}
