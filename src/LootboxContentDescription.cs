/*
 * Asset describing one lootbox content entry's name, colours, sprites, and car and weapon names,
 * with hex colour strings cached on first request.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lootbox Content Description")]
[System.Serializable]
public class LootboxContentDescription : ScriptableObject
{
    public string Name;
    public Color Color;
    public Color ColorWithAlpha;
    public Sprite Arrows;
    public Sprite Icon;
    public string Car;
    public string Weapon;
    
    
    private string _hexColor;
    private string _hexColorWithAlpha;
    
    
    public string GetHexColor()
    {
        if (string.IsNullOrEmpty(_hexColor))
        {
            // ToHtmlStringRGB gives no leading #, so pure red caches as FF0000.
            _hexColor = ColorUtility.ToHtmlStringRGB(Color);
        }
        
        return _hexColor;
    }


    public string GetHexColorWithAlpha()
    {
        if (string.IsNullOrEmpty(_hexColorWithAlpha))
        {
            _hexColorWithAlpha = ColorUtility.ToHtmlStringRGBA(ColorWithAlpha);
        }
        
        return _hexColorWithAlpha;
    }
}
