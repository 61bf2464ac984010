/*
 * No members of its own; its state reads as a plain item.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item_explosive : cse_alife_item
    {
    }
}
