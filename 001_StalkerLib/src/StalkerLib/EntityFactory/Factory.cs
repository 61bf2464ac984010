/*
 * Maps entity section names to cse_abstract subclasses and builds instances either from a name or
 * from a packet. Both CreateEntity overloads call Init first. Init fills a static table once, on
 * the first call. The packet overload reads the name, rewinds the packet, and then has the new
 * object parse the whole packet itself. Names missing from the table get a cse_common instead of
 * an error.
 */
using System;
using System.Collections.Generic;
using StalkerLib.Entity;
using StalkerLib.ScriptEntity;

namespace StalkerLib.EntityFactory
{
    public class Factory
    {
        /// <summary>
        /// Null until the first Init call. After that it is built once and shared by every caller.
        /// </summary>
        private static Dictionary<string, Type> _types;

        /// <summary>
        /// Looks the name up with the default case-sensitive comparer and creates the mapped type
        /// through its parameterless constructor. For example, "stalker" gives se_stalker and
        /// "campfire" gives se_zone_anom. A null name makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static cse_abstract CreateEntity(string name)
        {
            // Must come before the lookup, because _types stays null until Init builds it.
            Init();
            if (_types.ContainsKey(name))
            {
                Type type = _types[name];

                // The cast relies on every registered type deriving from cse_abstract.
                return (cse_abstract) Activator.CreateInstance(type);
            }
            // An unlisted name, such as "wpn_abakan", still yields an object, with cse_common as
            // the fallback.
            return new cse_common();
        }
        /// <summary>
        /// Expects the section name to be the first string that r_sz returns after r_begin.
        /// </summary>
        public static cse_abstract CreateEntity(Packet packet)
        {
            packet.r_begin();
            string name = packet.r_sz();
            cse_abstract result = CreateEntity(name);
            // Rewinds to offset 0 so SpawnRead starts at the beginning of the packet, not just
            // past the name read above.
            packet.r_seek(0);
            result.SpawnRead(packet);
            return result;
        }



        /// <summary>
        /// Safe to call repeatedly: once the table exists it returns at once, so each call after
        /// the first does nothing.
        /// </summary>
        public static void Init()
        {
            if (_types != null) return;
            // Dictionary.Add throws on a duplicate key, so each name may appear only once in the
            // list below.
            _types=new Dictionary<string, Type>();
            _types.Add("graph_point", typeof(cse_alife_graph_point));
            _types.Add("breakable_object", typeof(cse_alife_object_breakable));
            _types.Add("climable_object", typeof(cse_alife_object_climable));
            // Many zone names share se_zone_anom, including campfire, zone_mincer and
            // zone_gravi_zone. zone_mosquito_bald and zone_flame_small use
            // cse_alife_anomalous_zone instead.
            _types.Add("campfire", typeof(se_zone_anom));
            _types.Add("lights_hanging_lamp", typeof(cse_alife_object_hanging_lamp));
            _types.Add("inventory_box", typeof(cse_inventory_box));
            _types.Add("actor", typeof(se_actor));
            _types.Add("stalker", typeof(se_stalker));
            _types.Add("smart_terrain", typeof(se_smart_terrain));
            _types.Add("physic_object", typeof(cse_alife_object_physic));
            _types.Add("m_trader", typeof(cse_alife_trader));
            _types.Add("zone_mincer", typeof(se_zone_anom));
            _types.Add("zone_mosquito_bald", typeof(cse_alife_anomalous_zone));
            _types.Add("helicopter", typeof(cse_alife_helicopter));
            // Quest items and plain consumables such as vodka, medkit and conserva get the generic
            // cse_alife_item.
            _types.Add("quest_case_01", typeof(cse_alife_item));
            _types.Add("search_light", typeof(cse_alife_object_projector));
            _types.Add("space_restrictor", typeof(cse_alife_space_restrictor));
            _types.Add("level_changer", typeof(cse_alife_level_changer));
            // script_zone and space_restrictor share the same cse_alife_space_restrictor type.
            _types.Add("script_zone", typeof(cse_alife_space_restrictor));
            _types.Add("dynamite", typeof(cse_alife_item));
            // Monster names ending in "_e" map to se_monster, while m_crow has its own type.
            _types.Add("m_dog_e", typeof(se_monster));
            _types.Add("m_crow", typeof(cse_alife_creature_crow));
            _types.Add("m_zombie_e", typeof(se_monster));
            _types.Add("m_flesh_e", typeof(se_monster));
            _types.Add("m_pseudodog_e", typeof(se_monster));
            _types.Add("zone_gravi_zone", typeof(se_zone_anom));
            _types.Add("zone_radioactive", typeof(se_zone_anom));
            _types.Add("zone_witches_galantine", typeof(se_zone_anom));
            // Barrels, tanks and fuel cans all map to cse_alife_item_explosive.
            _types.Add("explosive_mobiltank", typeof(cse_alife_item_explosive));
            _types.Add("zone_burning_fuzz", typeof(se_zone_anom));
            _types.Add("zone_mine_field", typeof(se_zone_anom));
            // Each ammo_ name maps to cse_alife_item_ammo regardless of calibre.
            _types.Add("ammo_og-7b", typeof(cse_alife_item_ammo));
            _types.Add("ammo_vog-25p", typeof(cse_alife_item_ammo));
            _types.Add("conserva", typeof(cse_alife_item));
            _types.Add("vodka", typeof(cse_alife_item));
            _types.Add("antirad", typeof(cse_alife_item));
            _types.Add("wpn_pb", typeof(cse_alife_item_weapon));
            _types.Add("explosive_barrel", typeof(cse_alife_item_explosive));
            _types.Add("explosive_tank", typeof(cse_alife_item_explosive));
            _types.Add("m_car", typeof(cse_alife_car));
            _types.Add("explosive_fuelcan", typeof(cse_alife_item_explosive));
            _types.Add("af_blood_tutorial", typeof(cse_alife_item_artefact));
            _types.Add("wpn_hpsa", typeof(cse_alife_item_weapon));
            _types.Add("af_cristall_flower", typeof(cse_alife_item_artefact));
            _types.Add("ammo_12x70_buck", typeof(cse_alife_item_ammo));
            _types.Add("wpn_addon_silencer", typeof(cse_alife_item));
            _types.Add("device_pda", typeof(cse_alife_item_pda));
            _types.Add("ammo_11.43x23_fmj", typeof(cse_alife_item_ammo));
            _types.Add("af_fuzz_kolobok", typeof(cse_alife_item_artefact));
            _types.Add("document", typeof(cse_alife_item_document));
            _types.Add("af_gravi", typeof(cse_alife_item_artefact));
            _types.Add("grenade_f1", typeof(cse_alife_item_grenade));
            _types.Add("grenade_rgd5", typeof(cse_alife_item_grenade));
            _types.Add("medkit", typeof(cse_alife_item));
            _types.Add("wpn_bm16", typeof(cse_alife_item_weapon));
            _types.Add("ammo_9x19_fmj", typeof(cse_alife_item_ammo));
            _types.Add("zone_flame_small", typeof(cse_alife_anomalous_zone));
            _types.Add("zone_flame", typeof(se_zone_anom));
            _types.Add("m_boar_e", typeof(se_monster));
            _types.Add("wpn_ak74u", typeof(cse_alife_item_weapon));
            _types.Add("ammo_5.45x39_fmj", typeof(cse_alife_item_ammo));
            _types.Add("wpn_fn2000", typeof(cse_alife_item_weapon));
            _types.Add("wpn_ak74", typeof(cse_alife_item_weapon));
            _types.Add("ammo_5.45x39_ap", typeof(cse_alife_item_ammo));
            _types.Add("ammo_5.7x28_fmj", typeof(cse_alife_item_ammo));
            _types.Add("ammo_5.56x45_ap", typeof(cse_alife_item_ammo));
            _types.Add("wpn_sig550", typeof(cse_alife_item_weapon));
            _types.Add("wpn_vintorez", typeof(cse_alife_item_weapon));
            _types.Add("ammo_9x19_pbp", typeof(cse_alife_item_ammo));
        }
    }
}
