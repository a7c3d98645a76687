/*
 * Serializable shop-item data. Every item has an owned flag and a price. Skins add a baby-owned
 * flag, a texture and a sprite; dresses add a name, a material and a prefab.
 */
using System;
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    [Serializable]
    public abstract class CustomizationItem
    {
        public bool bought;
        public int price;
    }

    [Serializable]
    public class Skin : CustomizationItem
    {
        public bool babyBought;
        public Texture2D playerSkin;
        public Sprite skinSprite;
    }

    [Serializable]
    public class Dress : CustomizationItem
    {
        public string dressName;
        public Material material;
        public GameObject obj;
    }
}
