/*
 * Builds the row-by-col board of Grid prefabs centred on the world origin and surrounds it with
 * border tiles. It then serves the level flow: cell lookup, sliding paths, a staged reveal of the
 * level's rectangle, theme and coin animations, and reset. Init must run first because it fills
 * gridList. ShowActiveGrids must run before ResetGrids, GetItemNumber, ShowCoins and CollectCoins,
 * since all of them read the activeGridList it rebuilds. Animation lengths are returned in seconds
 * so that callers can chain delayed calls.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Init grid
/// </summary>
public class GridManager : Singleton<GridManager> {
    /// <summary>
    /// Grids are stored as gridList[row][col]. Rows run toward negative z and columns toward
    /// positive x.
    /// </summary>
    private int row = Consts.Row; 
    private int col = Consts.Col;
    public GameObject gridObject;

    [SerializeField] public List<List<Grid>> gridList;
    /// <summary>
    /// Rebuilt by ShowActiveGrids in row-major order over an inclusive rectangle, so it also holds
    /// block cells; later methods filter them out through IsBlock.
    /// </summary>
    public List<Grid> activeGridList;   // no empty place grids

    private float cellSize;
    private float offsetX;
    private float offsetZ;
    private float pivot;
    private float padding;

    public void Init() {
        padding = 0;                                                // 空隙
        cellSize = 1;                                               // cell's size = 1
        // For example, with col = 7 and cellSize 1, offsetX = 3.5 - 0.5 = 3, so column 0 sits at x
        // = -3 and column 6 at x = 3.
        offsetX = cellSize * col / 2 - cellSize / 2 + padding;      // distance between center of grids and center(0, 0)
        // offsetZ is added rather than subtracted because rows advance toward negative z, which
        // puts row 0 at z = +offsetZ.
        offsetZ = cellSize * row / 2 - cellSize / 2 + padding;

        gridList = new List<List<Grid>>();
        for (int i = 0; i < row; i++) {
            List<Grid> gs = new List<Grid>();
            for (int j = 0; j < col; j++) {
                GameObject go = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject; // 生成格子
                Vector3 v = new Vector3(j + padding * j, 0, -(i + padding * i));
                go.transform.localPosition = new Vector3(v.x - offsetX, 0, v.z + offsetZ);
                // SetParent keeps the world position by default, and with no parent at Instantiate
                // the local position set above is that world position.
                go.transform.SetParent(transform);

                Grid g = go.GetComponent<Grid>();
                g.Init(i, j);
                gs.Add(g);
                go.transform.Find("block").gameObject.SetActive(true);
            }
            gridList.Add(gs);
        }

        CreateBorder();
    }

    public List<Grid> GetGridInRow(int r) {
        return gridList[r];
    }

    public Grid GetGrid(int r, int c) {
        // Indices outside the board return null.
        if (r < 0 || r >= row || c < 0 || c >= col) {
            Debug.Log("This grid is empty");
            return null;
        }

        return gridList[r][c];
    }

    /// <summary>
    /// Runs four staggered sweeps at the same time, one per quadrant split after row 7 and column
    /// 4. Each sweep restarts its delay at 0 and adds 0.01 s per cell. The first sweep walks
    /// forward from (0, 0); the others start from the far row, the far column or both. The split
    /// points are fixed and do not follow row or col.
    /// </summary>
    public void SetTheme(string itemID) {
        float delay = 0;
        for (int i = 0; i <= 7; i++) {
            for (int j = 0; j <= 4; j++) {
                delay += 0.01f;
                SetSingleGridTheme(delay, i, j, itemID);
            }
        }

        delay = 0;
        for (int i = row - 1; i > 7; i--) {
            for (int j = col - 1; j > 4; j--) {
                delay += 0.01f;
                SetSingleGridTheme(delay, i, j, itemID);
            }
        }

        delay = 0;
        for (int i = row - 1; i > 7; i--) {
            for (int j = 0; j <= 4; j++) {
                delay += 0.01f;
                SetSingleGridTheme(delay, i, j, itemID);
            }
        }

        delay = 0;
        for (int i = 0; i <= 7; i++) {
            for (int j = col - 1; j > 4; j--) {
                delay += 0.01f;
                SetSingleGridTheme(delay, i, j, itemID);
            }
        }
    }
    private void SetSingleGridTheme(float delay, int r, int c, string itemID)
    {
        Grid grid = GetGrid(r, c);
        grid.SetTheme(delay, itemID);
    }
    /// <summary>
    /// The bounds must lie on the board. Reveal times spread outward from the middle index in both
    /// directions. Example: 9 cells give middlePos 4 and a step of 0.175 s; index 4 and index 5
    /// show at 0.175 s, index 0 at 0.875 s and index 8 at 0.7 s. The returned duration is 0.7.
    /// </summary>
    public float ShowActiveGrids(int minRow, int maxRow, int minCol, int maxCol)
    {
        activeGridList = new List<Grid>();
        for (int i = minRow; i <= maxRow; i++) {
            for (int j = minCol; j <= maxCol; j++) {
                Grid g = GetGrid(i, j);
                g.ShowGrid();
                activeGridList.Add(g);
            }
        }
        int middlePos = activeGridList.Count / 2;
        float duration = 0.7f;
        int sameTime = 0;
        float overTime = duration / middlePos;
        for (int i = middlePos; i >= 0; i--) {
            sameTime++;
            activeGridList[i].ShowObject(sameTime * overTime);
        }
        sameTime = 0;
        for (int i = middlePos + 1; i < activeGridList.Count; i++) {
            sameTime++;
            activeGridList[i].ShowObject(sameTime * overTime);
        }

        return duration;
    }

    /// <summary>
    /// get the grids which player can stand based on direction
    /// </summary>
    public List<Grid> GetMovableGrids(Direction dir, int r, int c) {
        // Steps from (r, c), excluding the start cell, until the next cell is off the board or a
        // block, so the last entry is where the player stops. An empty list means the first step
        // is blocked. Example: from (3, 2) going Up with a block at (0, 2), the result is (2, 2),
        // (1, 2).
        List<Grid> path = new List<Grid>();
        switch (dir) {
            case Direction.Up:
                while (GetGrid(r - 1, c) != null && !GetGrid(r - 1, c).IsBlock) {
                    path.Add(GetGrid(r - 1, c));
                    r--;
                }

                return path;

            case Direction.Down:
                while (GetGrid(r + 1, c) != null && !GetGrid(r + 1, c).IsBlock) {
                    path.Add(GetGrid(r + 1, c));
                    r++;
                }
                return path;

            case Direction.Right:
                while (GetGrid(r, c + 1) != null && !GetGrid(r, c + 1).IsBlock) {
                    path.Add(GetGrid(r, c + 1));
                    c++;
                }
                return path;

            case Direction.Left:
                while (GetGrid(r, c - 1) != null && !GetGrid(r, c - 1).IsBlock) {
                    path.Add(GetGrid(r, c - 1));
                    c--;
                }
                return path;
            default:
                return null;
        }
    }

    /// <summary>
    /// Reset every grid
    /// </summary>
    public float ResetGrids() {
        // Count × 0.01 plus the first cell's ResetGridDur; e.g. 35 cells with a 0.3 s reset give
        // 0.65 s. Needs at least one active cell.
        float dur = activeGridList.Count * 0.01f + activeGridList[0].ResetGridDur;
        for (int i = 0; i < activeGridList.Count; i++) {
            activeGridList[i].Reset(i * 0.01f);
        }
        return dur;
    }

    /// <summary>
    /// How many item we need to collect in this level
    /// </summary>
    public int GetItemNumber() {
        // InitLevel marks the start point before calling this, so the result is the number of
        // GetItem events that clear the level.
        int num = 0;
        for (int i = 0; i < activeGridList.Count; i++) {
            if (!activeGridList[i].IsBlock && !activeGridList[i].IsStartPoint) {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Show Coins
    /// </summary>
    public float ShowCoins() {
        // GetCoinGrids keeps the start cell, so there is one coin more than GetItemNumber counts.
        var gs = GetCoinGrids();

        float duration = 1f;
        // Starts spread over 1 s; with 20 coin cells each begins 0.05 s after the previous one,
        // the last at 0.95 s.
        float sameTime = 1f / gs.Count;

        Debug.Log("each show coin duration " + sameTime);
        for (int i = 0; i < gs.Count; i++) {
            gs[i].ShowCoin(i * sameTime);
        }
        gs = null;
        return duration;
    }

    /// <summary>
    /// Collect coins 
    /// </summary>
    public float CollectCoins(int value) {
        var gs = GetCoinGrids();

        float duration = 1f;
        // Same 1s spread as ShowCoins. The value is passed to each grid.
        float sameTime = 1f / gs.Count;

        for (int i = 0; i < gs.Count; i++) {
            gs[i].CollectCoin(i * sameTime ,value);
        }
        gs = null;
        return duration;
    }

    public List<Grid> GetCoinGrids() {
        List<Grid> gs = new List<Grid>();
        for (int i = 0; i < activeGridList.Count; i++) {
            if (!activeGridList[i].IsBlock) {
                gs.Add(activeGridList[i]);
            }
        }
        return gs;
    }

    /// <summary>
    /// create border
    /// </summary>
    private void CreateBorder() {
        // Four rows above row 0, col + 4 wide, shifted 2 left and 4 up, so they also cover the top
        // ends of the side bands.
        for (int i = 0; i < 4; i++) {
            for (int j = 0; j < col + 4; j++) {
                GameObject go = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject; // 生成格子
                Vector3 v = new Vector3(j + padding * j, 0, -(i + padding * i));
                go.transform.localPosition = new Vector3(v.x - offsetX - 2, 0, v.z + offsetZ + 4);
                // Border tiles are neither parented here nor stored in gridList, so GetGrid and
                // the reset and theme passes never reach them.
                go.GetComponent<Grid>().ShowBorder();
            }
        }

        for (int i = row; i < row + 2; i++) {
            for (int j = 0; j < col; j++) {
                GameObject go = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject; // 生成格子
                Vector3 v = new Vector3(j + padding * j, 0, -(i + padding * i));
                go.transform.localPosition = new Vector3(v.x - offsetX, 0, v.z + offsetZ);
                go.GetComponent<Grid>().ShowBorder();
            }
        }

        // Side columns run from row 0 to row + 1 and meet the two rows below the board at its
        // corners.
        for (int i = 0; i < row + 2; i++) {
            for (int j = 0; j < 2; j++) {
                GameObject go = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject; // 生成格子
                Vector3 v = new Vector3(j + padding * j, 0, -(i + padding * i));
                go.transform.localPosition = new Vector3(v.x - offsetX - 2, 0, v.z + offsetZ);
                go.GetComponent<Grid>().ShowBorder();
            }
        }

        for (int i = 0; i < row + 2; i++) {
            for (int j = col; j < col + 2; j++) {
                GameObject go = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject; // 生成格子
                Vector3 v = new Vector3(j + padding * j, 0, -(i + padding * i));
                go.transform.localPosition = new Vector3(v.x - offsetX, 0, v.z + offsetZ);
                go.GetComponent<Grid>().ShowBorder();
            }
        }
    }
}
