/*
 * Maps rarity indices to the LootboxContentDescription entries set in the inspector, and colours
 * images, texts and TextMeshPro texts with the Color of a rarity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Rarity : MonoBehaviour
{
    [SerializeField]
    private LootboxContentDescription[] _rarityContainers;

    public LootboxContentDescription GetRarity(int index)
    {
        // Only the upper bound is checked here; a negative index gets the array's own
        // IndexOutOfRangeException.
        if (index >= _rarityContainers.Length)
        {
            throw new System.IndexOutOfRangeException("No rarity container with index " + index);
        }
        
        return _rarityContainers[index];
    }
    
    public void ColorElements(int rarity, params Image[] args)
    {
        // With no elements nothing is coloured and the rarity index is never checked.
        for (int i = 0; i < args.Length; i++)
        {
            args[i].color = GetRarity(rarity).Color;
        }
    }
    
    public void ColorElements(int rarity, params Text[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            args[i].color = GetRarity(rarity).Color;
        }
    }
    
    public void ColorElements(int rarity, params TextMeshProUGUI[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            args[i].color = GetRarity(rarity).Color;
        }
    }
}
