/*
 * Drives the item preview cameras by loading item meshes from Resources. It either fills one item
 * target by id, or fills the nine camera slots that make up one page of the item list.
 */
using UnityEngine;

public class ItemCamera : Singleton<ItemCamera>
{
    public Transform item;
    public void UpdateItem(int id)
    {

        string path = Consts.Path_Item_Model +id;
        item.GetComponent<MeshFilter>().mesh = Resources.Load(path, typeof(Mesh)) as Mesh;

    }

    public void UpdateItems(int page)
    {
        var items = Game.Instance.itemList;
        var root = transform.Find("Cameras");
        // Page p uses items p*9 to p*9+8, so page 2 shows indices 18 to 26. The list needs at
        // least (p+1)*9 entries.
        for (int i = 0; i < 9; i++)
        {
            var item = items[page * 9 + i];
            string path = Consts.Path_Item_Model + item.Name;

            // Slot meshes are loaded by item Name, whereas UpdateItem loads by id.
            root.GetChild(i).Find("Container/item").GetComponent<MeshFilter>().mesh = Resources.Load(path, typeof(Mesh)) as Mesh;

        }
    }

    public void Show()
    {
        transform.Find("Cameras").gameObject.SetActive(true);
    }

    public void Hide()
    {
        transform.Find("Cameras").gameObject.SetActive(false);
    }

}
