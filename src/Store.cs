using UnityEngine;
using UnityEngine.UI;

public static class Store
{
    /// <summary>
    /// Shows each skin of the store as owned or locked, and the equipped one, in the order of
    /// Player.SelectCharacter: Red, Blue Hood, Elf, Knight, Ninja.
    /// </summary>
    public static void LoadAvailableItens()
    {
        string[] skins = { "Red", "BlueHood", "Elf", "Knight", "Ninja" };
        bool[] owned = { Data.control.red, Data.control.blue_hood, Data.control.elf, Data.control.knight, Data.control.ninja };

        for (int i = 0; i < skins.Length; i++)
        {
            GameObject item = GameObject.Find("Skin" + skins[i]);
            item.GetComponent<Button>().interactable = owned[i];
            item.GetComponentInChildren<Text>().text = Data.control.equipped == i ? "Equipped" : owned[i] ? "Owned" : "Locked";
        }
    }
}
