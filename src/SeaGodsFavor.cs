using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Sea-God's Favor: a status effect cloned from the vanilla swimmer potion.
    /// The clone has its speed fields zeroed and its swim stamina use reduced.
    /// </summary>
    internal static class SeaGodsFavor
    {
        /// <summary>
        /// Cached clone. Once built it is returned for the life of the process and never rebuilt or
        /// reset.
        /// </summary>
        private static StatusEffect _se;

        /// <summary>
        /// Does nothing when the item data is missing or the clone can't be built, so the item
        /// keeps whatever consume effect it already had.
        /// </summary>
        internal static void Apply(ItemDrop item)
        {
            if (item == null || item.m_itemData == null || item.m_itemData.m_shared == null) return;
            var se = Ensure();
            if (se == null) return;
            item.m_itemData.m_shared.m_consumeStatusEffect = se;
        }

        /// <summary>Build / cache Sea-God's Favor by cloning the vanilla swimmer potion.</summary>
        private static StatusEffect Ensure()
        {
            // Only a successful build is cached. After a failed build `_se` stays null, so the
            // next call tries the lookup again.
            if (_se != null) return _se;

            // Clone the swimmer status effect from the MeadSwimmer prefab
            StatusEffect source = null;
            // The MeadSwimmer prefab's own consume effect is tried first. The ObjectDB lookup
            // below is only a fallback.
            var swimmer = FeastHelpers.FindPrefab("MeadSwimmer");
            var swimmerDrop = swimmer != null ? swimmer.GetComponent<ItemDrop>() : null;
            if (swimmerDrop != null && swimmerDrop.m_itemData != null && swimmerDrop.m_itemData.m_shared != null)
                source = swimmerDrop.m_itemData.m_shared.m_consumeStatusEffect;

            // Fallback: try by name if an ObjectDB is already built
            if (source == null && ObjectDB.instance != null)
            {
                // Two names are tried, each as a stable hash, because `GetStatusEffect` looks up
                // by hash rather than by name.
                source = ObjectDB.instance.GetStatusEffect("Potion_swimmer".GetStableHashCode());
                if (source == null)
                    source = ObjectDB.instance.GetStatusEffect("SE_Potion_swimmer".GetStableHashCode());
            }

            if (source == null)
            {
                // Returning null here leaves the item without the Favor; see `Apply`.
                Plugin.Log.LogWarning("Sea-God's Favor: could not find Potion_swimmer / MeadSwimmer status effect to clone.");
                return null;
            }

            // The clone is changed below, so the swimmer mead's own effect keeps its original
            // values.
            _se = UnityEngine.Object.Instantiate(source);
            _se.name = "SE_SeaGodsFavor";
            _se.m_name = "$se_seagodsfavor";
            if (!string.IsNullOrEmpty(source.m_tooltip) || _se.m_tooltip != null)
            {
                try { _se.m_tooltip = "$se_seagodsfavor_desc"; } catch { }
            }
            // Make sure the loc keys resolve even on a fresh client
            try
            {
                Plugin.RegisterEnglishToken("se_seagodsfavor", "Sea-God's Favor");
                Plugin.RegisterEnglishToken("se_seagodsfavor_desc", "The sea asks less of you. Swim stamina use is reduced.");
            }
            catch { }

            // 5 minutes
            _se.m_ttl = 300f;

            // Adjust the clone's speed and swim stamina fields by reflection
            CopySwimCap(_se, source);
            // This only runs on the call that builds the clone. If ObjectDB is absent then, later
            // calls return the cached clone early and it is not added.
            if (ObjectDB.instance != null && ObjectDB.instance.m_StatusEffects != null)
            {
                // avoid duplicate registration
                if (!ContainsInstance(ObjectDB.instance.m_StatusEffects, _se))
                    ObjectDB.instance.m_StatusEffects.Add(_se);
            }

            Plugin.Log.LogInfo("Cloned Sea-God's Favor from " + source.name + " (ttl 300s).");
            return _se;
        }

        /// <summary>
        /// Matches only this same instance. A different effect with the same name does not count as
        /// present.
        /// </summary>
        private static bool ContainsInstance(List<StatusEffect> list, StatusEffect se)
        {
            for (int i = 0; i < list.Count; i++) if (list[i] == se) return true;
            return false;
        }

        /// <summary>
        /// `GetFields` with these flags returns the runtime type's own fields and public inherited
        /// ones. Private fields declared on a base class are not visited.
        /// </summary>
        private static void CopySwimCap(StatusEffect dest, StatusEffect src)
        {
            // Zero every float/int field whose name mentions speed
            foreach (var f in dest.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic))
            {
                // The test is a case-insensitive substring match, so any float or int field with
                // "speed" anywhere in its name is zeroed.
                if (f.Name.ToLowerInvariant().Contains("speed") && (f.FieldType == typeof(float) || f.FieldType == typeof(int)))
                {
                    // The zero is boxed as the field's own type. `SetValue` will not put a boxed
                    // int into a float field.
                    try { f.SetValue(dest, Convert.ChangeType(0, f.FieldType)); } catch { }
                }
            }

            // Reduce float fields for swim stamina use
            foreach (var f in dest.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic))
            {
                var lower = f.Name.ToLowerInvariant();
                if (f.FieldType != typeof(float)) continue;
                if (!lower.Contains("swim")) continue;
                // A float field must contain "swim" and also "stamina" or "use".
                if (!lower.Contains("stamina") && !lower.Contains("use")) continue;
                try
                {
                    // The value is read from the source, so the result depends on the mead's
                    // original value, not on the clone.
                    var cur = (float)f.GetValue(src);
                    float mod = -0.5f;
                    // The result is always in [-0.5, 0). For example, source 0.2 gives -0.5,
                    // source -0.3 stays -0.3, and source -0.8 becomes -0.5.
                    if (cur < 0f) mod = Mathf.Max(cur, -0.5f);
                    f.SetValue(dest, mod);
                }
                catch { }
            }
        }
    }
}
