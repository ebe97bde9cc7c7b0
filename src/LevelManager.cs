/*
 * Runs one level at a time. Init loads saved progress and builds the board. InitLevel loads a
 * level asset, marks its blocks, reveals their bounding rectangle, picks an item theme, places the
 * player and pushes the counts to the UI. Each GetItem event advances the count, and reaching the
 * total triggers LevelClear and the win page. NextLevel and ResetLevel animate the cells back and
 * then run InitLevel again. After the last numbered level, levels are chosen at random.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Responsible for innitiating level, andflow of level
/// For one level, we go through ---init--- ->---show---->---play--- -->---win---
/// </summary>
public class LevelManager : Singleton<LevelManager> {

    public Player player;
    public int totalLevel;
    public int totalItems;
    public int currentItems;

    private bool allLevelClear = false; // if all level done, available level will be random
    /// <summary>
    /// Last preset applied, compared in ResetCamera to skip a redundant tween; it starts as Min,
    /// the enum's default.
    /// </summary>
    private CameraScaling cameraScaling;

    private void OnEnable() {
        EventManager.StartListening("GetItem", GetItem);
    }

    public void Init() {
        DataManager.Level = Saver.GetLevel();
        DataManager.Coin = Saver.GetCoin();
        transform.Find("GridManager").GetComponent<GridManager>().Init();
        // Init Level Overview
        Resources.Load(Consts.Path_Data_LevelOverview + "LevelOverview");
        totalLevel = 50;
        Debug.Log("Total Level: " + totalLevel);
        // A saved level past the last one means every level is cleared, so InitData picks at
        // random from then on.
        if (Saver.GetLevel() > totalLevel) {
            allLevelClear = true;
        }
    }

    /// <summary>
    /// Init every level data, last level will be recalled at last
    /// </summary>
    private LevelDataBase InitData() {
        // Random mode yields 1 to totalLevel, since Random.Range's int form excludes its maximum.
        // The name is zero-padded: 5 becomes Level005 and 12 becomes Level012.
        int level = DataManager.Level;
        if (allLevelClear) {
            level = Random.Range(0, totalLevel) + 1;
            Debug.Log(level);
        }

        string l;
        if (level > 9) {
            l = "0" + level;
        } else {
            l = "00" + level;
        }
        return Resources.Load(Consts.Path_Data_Level + "Level" + l) as LevelDataBase;
    }

    public void InitLevel() {
        Saver.SaveLevel(DataManager.Level);
        Singleton<Game>.Instance.UmengStartLevel(DataManager.Level);
        LevelDataBase level = InitData();
        ResetCamera(level.CameraScale);

        // Each bound starts at its opposite extreme so the first cell marked 1 sets all four, and
        // the rectangle then grows around every such cell. Map is indexed [column, row].
        int minRow = Consts.Row, maxRow = 0, minCol = Consts.Col, maxCol = 0;
        for (int i = 0; i < Consts.Row; i++) {
            for (int j = 0; j < Consts.Col; j++) {
                if (level.Map[j, i] == 1) {
                    if (i < minRow) minRow = i;
                    if (i > maxRow) maxRow = i;
                    if (j < minCol) minCol = j;
                    if (j > maxCol) maxCol = j;
                    Grid g = GridManager.Instance.GetGrid(i, j);
                    g.IsBlock = true;
                    g.HideItem();
                }
            }
        }

        // Reset before the reveal so that GetItem counts from zero for this level.
        totalItems = 0;
        currentItems = 0;
        float duration = GridManager.Instance.ShowActiveGrids(minRow, maxRow, minCol, maxCol);

        // Random Item Theme
        Dictionary<int, string> itemDic = Saver.GetItem();
        var haveItems = new List<string>();
        var itemList = Singleton<Game>.Instance.itemList;
        for (int i = 0; i < itemList.Count; i++) {
            if (itemDic.ContainsKey(i)) {
                haveItems.Add(itemDic[i]);
            }
        }

        // Only saved item IDs whose index exists in the game's itemList are candidates; forceItem
        // overrides the pick once and is then cleared.
        string itemID = haveItems[Random.Range(0, haveItems.Count)];
        if (DataManager.forceItem != null) {
            itemID = DataManager.forceItem;
            DataManager.forceItem = null;
        }
        GridManager.Instance.SetTheme(itemID);

        // The start cell is marked after the reveal but before GetItemNumber, which leaves it out
        // of totalItems; player.Show receives the reveal's duration.
        player.Init(level.StartRow, level.StartCol);
        Grid g1 = GridManager.Instance.GetGrid(level.StartRow, level.StartCol);
        g1.IsStartPoint = true;
        g1.HideItem();
        player.Show(duration);
        totalItems = GridManager.Instance.GetItemNumber();
        EvtArgs evt = new EvtArgs { Level = DataManager.Level, CurrentItems = currentItems, TotalItems = totalItems };
        Singleton<UI>.Instance.EventHandler("E_UpdateLevel", evt);
        Singleton<UI>.Instance.EventHandler("E_UpdateProgress", evt);
        Singleton<UI>.Instance.EventHandler("E_OnInGamePage");
    }

    public void GetItem() {
        currentItems++;
        EvtArgs evt = new EvtArgs();
        evt.CurrentItems = currentItems;
        evt.TotalItems = totalItems;
        Singleton<UI>.Instance.EventHandler("E_UpdateProgress", evt);

        // Clears only on equality, so calls after the total is reached do not clear again.
        if (currentItems == totalItems) {
            LevelClear();
        }
    }

    /// <summary>
    /// Level clear
    /// </summary>
    private void LevelClear() {
        Singleton<Game>.Instance.UmengFinishLevel(DataManager.Level);
        Singleton<Sound>.Instance.PlayEffect("win");
        // The level advances before the next InitLevel, which then saves the new number.
        DataManager.Level++;
        if (DataManager.Level > totalLevel) { // Means All Level clear, random level will shown now
            allLevelClear = true;
            Debug.Log("--- Clear All Level --- ");
        }
        Singleton<VFXManager>.Instance.PlayVFX("win", player.transform);
        player.Hide();
        float delay = GridManager.Instance.ShowCoins();
        Singleton<UI>.Instance.EventHandler("E_LevelClear");
        // The win page opens after ShowCoins' returned 1 s.
        DOVirtual.DelayedCall(delay,
            () => {
                EvtArgs evt = new EvtArgs();
                evt.TotalItems = totalItems;
                Singleton<UI>.Instance.EventHandler("E_OnWinPage", evt);
            });
    }
    /// <summary>
    /// Collect coins grid by grid
    /// </summary>
    public void CollectCoins(int value =1) {
        // Waits for the coin spread plus 0.5 s; value 1 ends with E_WinPageEndCollectCoin, and any
        // other value ends with E_WinPageEndCollectCoinNoAD.
        DOVirtual.DelayedCall(GridManager.Instance.CollectCoins(value) + 0.5f,
            () => {
                if (value ==1)
                    Singleton<UI>.Instance.EventHandler("E_WinPageEndCollectCoin");
                else
                    Singleton<UI>.Instance.EventHandler("E_WinPageEndCollectCoinNoAD");

            });
    }

    /// <summary>
    /// Reset Level
    /// </summary>
    public void NextLevel() {
        DOVirtual.DelayedCall(GridManager.Instance.ResetGrids(),
            () => {
                InitLevel();
            });
    }

    /// <summary>
    /// Player not find the path
    /// </summary>
    public void ResetLevel() {
        // Same as NextLevel after an extra 1 s pause; DataManager.Level is unchanged, so the same
        // level replays unless levels are being picked at random.
        DOVirtual.DelayedCall(1f,
            () => {
                DOVirtual.DelayedCall(GridManager.Instance.ResetGrids(),
                    () => {
                        InitLevel();
                    });

            });
    }

    /// <summary>
    /// Reset Middle camera size
    /// </summary>
    private void ResetCamera(CameraScaling c) {
        // Min maps to 56, Medium to 52 and Max to 65 degrees. The tween runs for 1 s with
        // InOutSine only when the preset differs from the last one.
        var fov = 0f;
        float duration = 1f;
        switch (c) {
            case CameraScaling.Min:
                fov = 56;
                break;
            case CameraScaling.Medium:
                fov = 52;
                break;
            case CameraScaling.Max:
                fov = 65;
                break;
        }

        if (cameraScaling == c)
            return;

        Camera.main.DOFieldOfView(fov, duration).SetEase(Ease.InOutSine);
        cameraScaling = c;
    }


}
