/*
 * Stores the level given to UpdateLevel and its name, e.g. 5 gives "Level_5".
 */
using UnityEngine;
using DG.Tweening;
public class Analytics : Singleton<Analytics> {
    public int level = 0;
    public string level_name;

    public void UpdateLevel(int lv)
    {
        level = lv;
        level_name = "Level_" + level.ToString();
    }

}
