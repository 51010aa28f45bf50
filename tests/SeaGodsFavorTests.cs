/*
 * Checks the sea-gods tray's status effect. The material item, the piece prefab's own ItemDrop and
 * the food item a placed copy resolves in Start must all hold one SE_Stats. That effect must be
 * registered once in ObjectDB, translated, and derived from the swimmer mead's effect without
 * changing it. A second test calls the private CopySwimCap through reflection to pin down how it
 * clamps its values.
 */
using System.Linq;
using System.Reflection;
using Jotunn.Managers;
using MelleRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Feasts.Tests
{
    [Collection("Host")]
    public sealed class SeaGodsFavorTests
    {
        [Fact]
        public void SeaGodsTrayFoodGrantsTheFavorClonedFromTheSwimmerMead()
        {
            ItemDrop material = HostFixture.Item("FeastSeaGods_Material").ItemDrop;
            GameObject piece = HostFixture.Piece("FeastSeaGods").PiecePrefab;
            GameObject copy = Object.Instantiate(piece);
            // Clearing m_foodItem before InvokeStart makes the test see what the Feast's Start
            // assigns, not the value carried over from the prefab.
            copy.GetComponent<Feast>().m_foodItem = null;
            MonoBehaviour.InvokeStart(copy);
            ItemDrop placedFood = copy.GetComponent<Feast>().m_foodItem;

            var favor = Assert.IsType<SE_Stats>(material.m_itemData.m_shared.m_consumeStatusEffect);
            Assert.Same(favor, piece.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect);
            Assert.Same(favor, placedFood.m_itemData.m_shared.m_consumeStatusEffect);
            Assert.Equal(("SE_SeaGodsFavor", "$se_seagodsfavor", "$se_seagodsfavor_desc", 300f, 0f, -0.5f),
                (favor.name, favor.m_name, favor.m_tooltip, favor.m_ttl, favor.m_speedModifier, favor.m_swimStaminaUseModifier));
            // Assert.Single catches a duplicate registration of the same object, not just its
            // presence.
            Assert.Single(ObjectDB.instance.m_StatusEffects, e => e == favor);
            Assert.Equal("Sea-God's Favor", LocalizationManager.Instance.TryTranslate(favor.m_name));
            Assert.Equal("The sea asks less of you. Swim stamina use is reduced.", LocalizationManager.Instance.TryTranslate(favor.m_tooltip));

            var swimmer = (SE_Stats)ObjectDB.instance.GetItemPrefab("MeadSwimmer").GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect;
            // The mead's own values are checked unchanged, so deriving the favor must copy from
            // the source effect rather than edit it.
            Assert.Equal(("Potion_swimmer", "$se_potion_swimmer", "$se_potion_swimmer_desc", 600f, 0.2f, -0.8f),
                (swimmer.name, swimmer.m_name, swimmer.m_tooltip, swimmer.m_ttl, swimmer.m_speedModifier, swimmer.m_swimStaminaUseModifier));

            // Every other registered item, and every other piece's ItemDrop and food item, must
            // hold a different effect, so the favor is never shared with another dish.
            var others = ItemManager.Instance.Items.Where(i => i.ItemDrop != material).Select(i => i.ItemDrop)
                .Concat(PieceManager.Instance.Pieces.Where(p => p.PiecePrefab != piece).SelectMany(p =>
                    new[] { p.PiecePrefab.GetComponent<ItemDrop>(), p.PiecePrefab.GetComponent<Feast>().m_foodItem }));
            Assert.All(others, d => Assert.NotSame(favor, d.m_itemData.m_shared.m_consumeStatusEffect));
        }

        [Fact]
        public void CopySwimCapZeroesSpeedAndCapsSwimStaminaUseAtMinusHalf()
        {
            MethodInfo copySwimCap = typeof(SeaGodsFavor).GetMethod("CopySwimCap", BindingFlags.NonPublic | BindingFlags.Static);
            // Worked cases: a positive 0.2 yields -0.5, -0.3 is kept, and -0.8 is lifted to -0.5;
            // speed is zeroed in every case.
            foreach ((float source, float expected) in new[] { (0.2f, -0.5f), (-0.3f, -0.3f), (-0.8f, -0.5f) })
            {
                var src = ScriptableObject.CreateInstance<SE_Stats>();
                src.m_speedModifier = 0.2f;
                src.m_swimStaminaUseModifier = source;
                SE_Stats dest = Object.Instantiate(src);
                copySwimCap.Invoke(null, new object[] { dest, src });
                Assert.Equal((0f, expected), (dest.m_speedModifier, dest.m_swimStaminaUseModifier));
                // The source must come out untouched, so the copy writes only to dest.
                Assert.Equal((0.2f, source), (src.m_speedModifier, src.m_swimStaminaUseModifier));
            }
        }
    }
}
