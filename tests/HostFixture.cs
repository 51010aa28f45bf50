using System;
using System.IO;
using System.Linq;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;
using Xunit;

// The mod keeps its state in statics, as it does in the game, so the tests share one started
// plugin and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Feasts.Tests
{
    /// <summary>The plugin started once, as the example host starts it, with a default config.</summary>
    public sealed class HostFixture
    {
        public string ConfigDirectory { get; }
        public string ConfigPath => Path.Combine(ConfigDirectory, "MelleRia.Feasts.cfg");

        public HostFixture()
        {
            ConfigDirectory = Path.Combine(Path.GetTempPath(), "feasts-tests-" + Guid.NewGuid().ToString("N"));
            Host.Start(ConfigDirectory);
        }

        public static CustomPiece Piece(string prefabName) =>
            PieceManager.Instance.Pieces.Single(p => p.PiecePrefab.name == prefabName);

        public static CustomItem Item(string prefabName) =>
            ItemManager.Instance.Items.Single(i => i.ItemPrefab.name == prefabName);

        /// <summary>Runs the action and returns what it logged.</summary>
        public static string Logged(Action action)
        {
            TextWriter previous = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(previous); }
            return writer.ToString();
        }
    }

    [CollectionDefinition("Host")]
    public sealed class HostCollection : ICollectionFixture<HostFixture> { }
}
