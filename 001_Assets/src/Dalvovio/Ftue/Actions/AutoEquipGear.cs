/*
 * Equips one inventory item, chosen by its unique number, when the state is entered, then finishes
 * at once. If the player lacks the item, only a warning is logged.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;

    [HutongGames.PlayMaker.Tooltip("Automatically equips gear for battle")]
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    public class AutoEquipGear : HutongGames.PlayMaker.FsmStateAction
    {
        public int itemUnique;

        public override void OnEnter()
        {
            base.OnEnter();

            EquipGear();

            Finish();
        }

        public void EquipGear()
        {
            // A null result means no inventory item matches itemUnique.
            GAME.ITEM gearItem = NkUserInventory.instance.GetItem(itemUnique);
            if (null != gearItem)
            {
                Protocol_Item.Compound_Use(gearItem, GAME.eEQUIP_ITEM.EQUIP);
                return;
            }

            Debug.LogWarning("Tried to equip revive gear, but player doesn't have it");
        }
    }
}
