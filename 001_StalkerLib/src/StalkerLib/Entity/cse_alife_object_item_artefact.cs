/*
 * Adds no members, so it reads exactly as a plain item.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item_artefact : cse_alife_item
    {
    }
}
