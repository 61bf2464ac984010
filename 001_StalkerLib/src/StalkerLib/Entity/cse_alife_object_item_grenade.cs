/*
 * Declares nothing new, reading its state through the item base.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item_grenade : cse_alife_item
    {
    }
}
