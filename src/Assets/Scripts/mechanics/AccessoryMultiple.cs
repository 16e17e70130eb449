/*
 * Groups several accessories so they act as one. parseItem takes one pooled instance for each
 * prefab in prefabAccessories, lets each parse the character, keeps its Accessory script and
 * copies the prefab's local position onto it. Lock and unlock calls are passed on to every kept
 * script. On enable and after parsing, the group locks itself when it has a serverId the user does
 * not own. _numOfItems is set only in parseItem, so until then every loop here does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccessoryMultiple : Accessory {
    private int _numOfItems;
    public List<GameObject> prefabAccessories = new List<GameObject>();
    /// <summary>
    /// Filled in prefab order, so entry i belongs to prefabAccessories[i].
    /// </summary>
    private List<Accessory> _accContainer = new List<Accessory>();

    public void OnDestroy() {
        for(int i=0; i<_numOfItems; ++i) {
            Pool.destroyByType(prefabAccessories[i], null);
        }
    }


    public override void OnEnable() {
        setLockStatus();
    }

    public override void OnDisable() {
        for(int i=0; i<_numOfItems; ++i) {
            Pool.putAllBackOfType(prefabAccessories[i], null);            
        }
    }


    public override void setUnlocked() {
        for(int i=0; i<_numOfItems; ++i) {
            _accContainer[i].setUnlocked();
        }
    }

    public override void setLocked() {
        for(int i=0; i<_numOfItems; ++i) {
            _accContainer[i].setLocked();
        }
    }


    public override void parseItem(Transform character) {
        _numOfItems = prefabAccessories.Count;
        PoolItem currentItem;
        Accessory accessoryScript;

        for(int i=0; i<_numOfItems; ++i) {
            currentItem = Pool.get(prefabAccessories[i], false);
            accessoryScript = currentItem.GetComponent<Accessory>();
            accessoryScript.parseItem(character);
            _accContainer.Add(accessoryScript);

            currentItem.transform.localPosition = prefabAccessories[i].transform.localPosition;
        }

        setLockStatus();
    }


    private void setLockStatus() {
        // An empty serverId never locks here, and this method never unlocks, so an unowned group
        // stays locked until setUnlocked is called.
        if(serverId != string.Empty && !GiftManager.getInstance().doesUserHave(serverId)) {
            setLocked();
        }
    }
}
