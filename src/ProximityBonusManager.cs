/*
 * When the selected inventory item changes, shows the proximity-bonus effects on each shot object
 * whose bonus type matches the selected object's type and hides the rest. It subscribes in Start,
 * so the inventory and shooter singletons must be reachable by then.
 */
using UnityEngine;

public class ProximityBonusManager : SingletonMonoBehaviour<ProximityBonusManager>
{
    private void Start()
    {
        SingletonMonoBehaviour<ShootableObjectInventory>.Instance.OnSelectionChangedEvent += OnSelectionChangedEvent;
    }

    private void OnSelectionChangedEvent(ShootableObjectInventory.ShootableObjectContainer shootableObjectContainer)
    {
        foreach (var obj in SingletonMonoBehaviour<Shooter>.Instance.ShotObjects)
        {
            var proximityBonuses = obj.GetComponentsInChildren<ProximityBonus>();
            foreach (var proximityBonus in proximityBonuses)
            {
                proximityBonus.SetVisible(proximityBonus.ProximityBonusType == shootableObjectContainer.ShootableObject.Type);
            }
        }
    }
}
