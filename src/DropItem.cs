/*
 * Dropped pickup: a PlayerCharacter touching its trigger receives the ShopItemInfo given to
 * SetData, and the pickup is destroyed. Otherwise the pickup destroys itself 30 seconds after
 * SetData.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DropItem : Item
{
    ShopItemInfo itemInfo;
    float deleteTime = 30;

    void OnTriggerEnter(Collider other)
    {
        PlayerCharacter character = other.GetComponent<PlayerCharacter>();
        if (character != null)
        {
            character.ItemAcquisition(itemInfo);
            Destroy(gameObject);
        }
    }

    IEnumerator TimeProcess()
    {
        yield return new WaitForSeconds(deleteTime);
        Destroy(gameObject);
    }

    public void SetData(ShopItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        StartCoroutine(TimeProcess());
    }
}
