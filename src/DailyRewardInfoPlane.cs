/*
 * Shows one reward inside this plane by cloning a prefab under it and filling the clone's count
 * text and rarity frame. SetParams first calls Clear, which destroys the active children, so each
 * call leaves one visible reward. The prefab must contain the named children looked up here, such
 * as "2. Text".
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class DailyRewardInfoPlane : MonoBehaviour
{
    public void SetParams(GameObject rewardObjectPrefab, int count, [Optional, DefaultParameterValue("")] string text, [Optional, DefaultParameterValue(RarityLevel.none)] RarityLevel rarity)
    {
        this.Clear();

        var newObj = (GameObject)Instantiate(rewardObjectPrefab);
        newObj.SetActive(true);
        newObj.transform.parent = transform;
        newObj.transform.localScale = new Vector3(1,1,1);
        newObj.transform.localPosition = Vector3.zero;

        var countText = newObj.transform.FindChild("2. Text").GetComponent<tk2dTextMesh>();

        // With count 0 the text stays as in the prefab. With a localization key, the key's text
        // goes in "2. Text" and the count becomes e.g. "x3" in "3. Count Text". Otherwise the
        // count itself is shown.
        if (count == 0)
        {}
        else if (!string.IsNullOrEmpty(text))
        {
            countText.text = Utils.FindTextInLocKit(text);
            var multiplyText = newObj.transform.FindChild("3. Count Text").GetComponent<tk2dTextMesh>();
            multiplyText.text = "x" + count;
        }
        else
        {
            countText.text = count.ToString();
        }

        // RarityLevel.none leaves the card frames as the prefab has them; any other level turns on
        // only the matching frame.
        if (rarity != RarityLevel.none)
        {
            Transform cardTypes = newObj.transform.FindChild("4. Card Types");
            var bronze = cardTypes.FindChild("1. Bronze").gameObject;
            var silver = cardTypes.FindChild("2. Silver").gameObject;
            var gold = cardTypes.FindChild("3. Gold").gameObject;

            bronze.SetActive(rarity == RarityLevel.common);
            silver.SetActive(rarity == RarityLevel.rare);
            gold.SetActive(rarity == RarityLevel.unique);
        }
    }

    public void Clear()
    {
        // Children are collected first and destroyed afterwards, so the index loop runs over an
        // unchanged child list; inactive children are kept.
        var children = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                children.Add(child.gameObject);
            }
        }
        children.ForEach(Destroy);
    }
}
