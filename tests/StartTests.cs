/*
 * Checks what starting the plugin leaves in the host fixture: exactly one config file, with Food,
 * Crafting and Visuals sections for the two hand-built dishes and for the catalog dishes. It also
 * expects ten dishes in all and English texts for sample tokens.
 */
using System.IO;
using Jotunn.Managers;
using MelleRia;
using Xunit;

namespace Feasts.Tests
{
    [Collection("Host")]
    public sealed class StartTests
    {
        private readonly HostFixture _host;

        public StartTests(HostFixture host) { _host = host; }

        [Fact]
        public void StartedPluginWritesEverySectionAndRegistersEnglishTexts()
        {
            string[] files = Directory.GetFiles(_host.ConfigDirectory);
            // The config directory must hold nothing but the one config path.
            Assert.Equal(new[] { _host.ConfigPath }, files);
            string cfg = File.ReadAllText(_host.ConfigPath);
            foreach (string section in new[] { "GrizzledPlatter", "SerpentsHollow" })
            {
                Assert.Contains("[" + section + " - Food]", cfg);
                Assert.Contains("[" + section + " - Crafting]", cfg);
                Assert.Contains("[" + section + " - Visuals]", cfg);
            }
            foreach (V120Def def in V120Catalog.All)
            {
                Assert.Contains("[" + def.ConfigSection + " - Food]", cfg);
                Assert.Contains("[" + def.ConfigSection + " - Crafting]", cfg);
                // A catalog dish gets a Visuals section exactly when its steam is enabled.
                Assert.Equal(def.EnableSteam, cfg.Contains("[" + def.ConfigSection + " - Visuals]"));
            }

            Assert.Equal(10, Plugin.Dishes.Length);
            Assert.Equal("Grizzled Platter", LocalizationManager.Instance.TryTranslate(GrizzledPlatterDish.TokenName));
            Assert.StartsWith("A Grizzled Platter of bear meat", LocalizationManager.Instance.TryTranslate(GrizzledPlatterDish.TokenDesc));
            Assert.Equal("Hall-Teinn", LocalizationManager.Instance.TryTranslate("$item_feasthallteinn"));
        }
    }
}
