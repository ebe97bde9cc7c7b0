/*
 * Drives one board tile with DOTween animations for the tile's item, the block covering it, a coin
 * and an optional decoration. Init must run first, because every other method uses the child
 * references it caches. SetTheme loads the item mesh and materials for a theme id. ShowGrid and
 * ShowObject reveal the tile and its item, and OnRemoveItem breaks the item, lights the tile and
 * raises the GetItem event. SetTheme, ShowObject and OnRemoveItem read the IsActive, IsBlock,
 * IsContainsItem and IsStartPoint flags, and Reset clears them so the tile can be reused.
 */
using DG.Tweening;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public Sprite grid00, grid01;  
    /// <summary>
    /// Theme id set by SetTheme; it completes the item mesh path and the outer_ block material
    /// name, and it is the VFX name played in OnRemoveItem.
    /// </summary>
    private string itemID = "";
    /// <summary>
    /// Seconds for each half of the Reset block animation; the default 0.2 gives a 0.2 s shrink
    /// followed by a 0.2 s regrow.
    /// </summary>
    private float resetGridDur = 0.2f;

    [SerializeField] private int row;
    [SerializeField] private int col;
    private bool isBlock;
    [SerializeField] private bool isContainsItem;
    private bool isActive;
    private bool isContainsDeco;
    [SerializeField] private bool isStartPoint;

    private Renderer render_grid;

    // item
    public Transform item;
    private MeshFilter item_mesh;
    public Transform block;
    private Renderer render_block;

    // coin
    public Transform coin;

    // deco
    public Transform deco;

    #region PROPERTILES

    public int Row
    {
        get { return row; }
        set { row = value; }
    }

    public int Col
    {
        get { return col; }
        set { col = value; }
    }

    public bool IsBlock
    {
        get { return isBlock; }
        set { isBlock = value; }
    }

    public bool IsContainsItem
    {
        get { return isContainsItem; }
        set { isContainsItem = value; }
    }

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    public bool IsContainsDeco
    {
        get
        {
            return isContainsDeco;
        }

        set
        {
            isContainsDeco = value;
        }
    }

    public bool IsStartPoint
    {
        get
        {
            return isStartPoint;
        }

        set
        {
            isStartPoint = value;
        }
    }

    public float ResetGridDur
    {
        get
        {
            return resetGridDur;
        }

        set
        {
            resetGridDur = value;
        }
    }

    #endregion

    /// <summary>
    /// Must run before any other method: it stores the row and column, caches the children named
    /// mesh, Item/item, block, coin and deco, and hides the item until ShowObject.
    /// </summary>
    public void Init(int r,int c)
    {
        row = r;
        col = c;

        render_grid = transform.Find("mesh").GetComponent<Renderer>();

        item = transform.Find("Item/item");
        item.gameObject.SetActive(false);
        item_mesh = item.GetComponent<MeshFilter>();
        block = transform.Find("block");
        render_block = block.GetComponent<Renderer>();

        coin = transform.Find("coin");

        deco = transform.Find("deco");
    }

    /// <summary>
    /// Swaps the item mesh to Consts.Path_Item_Model plus _itemID at once and removes any
    /// decoration. After delay seconds it bumps the tile, loads the outer_ block material, and then
    /// either sets the walkable material when IsActive is set, or adds a decoration with about 15%
    /// chance (Random.value above 0.85). IsActive is read when the delayed callback runs, not when
    /// SetTheme is called.
    /// </summary>
    public void SetTheme(float delay,string _itemID)
    {
        itemID = _itemID;
        string path = Consts.Path_Item_Model + itemID;
        item.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>(path);

        // The flag is cleared here because ClearDeco only animates and never resets it.
        if (isContainsDeco)
        {
            isContainsDeco = false;
            ClearDeco();
        }

        DOVirtual.DelayedCall(delay, () => {
            OnBump(0.1f);
            block.GetComponent<Renderer>().material = Resources.Load<Material>(Consts.Path_Material + "outer_" + itemID);
            if (isActive)
            {
                SetMat(itemID);
            }
            else
            {
                if (Random.value > 0.85f)
                {
                    SetDeco(itemID);
                }
            }
        });
    }

    /// <summary>
    /// Always loads grid00, then switches to the lit material if this tile is the start point.
    /// </summary>
    void SetMat(string id)
    {        
        render_grid.material = Resources.Load<Material>(Consts.Path_Material + "grid00");
        if (isStartPoint)
        {
            LightGrid();

        }
    }

    void SetDeco(string id)
    {
        isContainsDeco = true;

        // A shrink still running from ClearDeco would hide the new decoration when it ends.
        DOTween.Kill(deco);
        // Grows from zero with an overshoot over 0.5 s, then squashes between flattened and
        // stretched scales forever; only a later DOTween.Kill on deco stops the loop.
        deco.localScale = Vector3.zero;
        deco.DOScale(new Vector3(1.05f, 0.95f, 1.05f), 0.5f)
            .SetEase(Ease.OutBack)
            .OnComplete(() => {
                deco.DOScale(new Vector3(0.95f, 1.05f, 0.95f), 1.5f)
                .SetLoops(-1, LoopType.Yoyo);
            });
        transform.Find("deco").gameObject.SetActive(true);
    }

    void ClearDeco()
    {
        // Kills the endless squash loop from SetDeco first; the object is deactivated only when
        // the 0.5 s shrink completes.
        DOTween.Kill(deco);
        deco.DOScale(Vector3.zero, 0.5f)
            .SetEase(Ease.InBack)
            .OnComplete(()=> {
                deco.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// Active chức năng di chuyển trên sàn.
    /// </summary>
    public void ShowGrid()
    {
        // Marks the tile walkable for SetTheme's delayed callback and restores full scale and
        // visibility.
        isActive = true;
        gameObject.SetActive(true);
        transform.Find("mesh").gameObject.SetActive(true);
        transform.localScale = Vector3.one;
    }

    public void ShowObject(float delay=0)
    {
        // Blocked tiles keep their block and never show an item.
        if (!isBlock)
        {
            HideBlock(delay);
            item.localEulerAngles = Vector3.zero;
            item.gameObject.SetActive(true);
            IsContainsItem = true;

            // From() tweens from zero up to the item's current scale after the same delay as the
            // block shrink. The rocking loop below starts at once and runs until OnRemoveItem
            // kills it.
            item
            .DOScale(Vector3.zero, 0.2f).From()
                .SetEase(Ease.OutBack)
                .SetDelay(delay);

            item
                .DOLocalRotate(new Vector3(0, 0, -10), 2, RotateMode.Fast)
                .SetEase(Ease.InOutSine)
                .SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void ShowCoin(float delay)
    {
        DOVirtual.DelayedCall(delay, () => {
            coin.gameObject.SetActive(true);
            coin.transform.localScale = Vector3.zero;
            coin.transform.DOScale(Vector3.one, 0.3f)
                .SetEase(Ease.OutBack);

            PlayCoinAnimation();
        });
    }


    /// <summary>
    /// Each pass rises to 1.6 in 0.5 s and falls to 0.5 in the next 0.5 s, while spinning a full
    /// turn about Y over 1 s. The spin's OnComplete restarts the pass, so the bounce repeats until
    /// tweens on coin are killed.
    /// </summary>
    void PlayCoinAnimation()
    {
        coin.DOLocalMoveY(1.6f, 0.5f)
            .SetEase(Ease.OutSine)
            .SetLoops(1, LoopType.Yoyo);

        coin.DOLocalMoveY(0.5f, 0.5f)
            .SetEase(Ease.InSine)
            .SetLoops(1, LoopType.Yoyo)
            .SetDelay(0.5f);

        coin.DOLocalRotate(new Vector3(0, 360,0), 1f, RotateMode.LocalAxisAdd)
            .SetEase(Ease.InOutBack)
            .OnComplete(PlayCoinAnimation);

    }

    public void CollectCoin(float delay, int coinValue)
    {
        // Stops the bounce loop; DOTween.Kill without completing skips OnComplete, so
        // PlayCoinAnimation is not scheduled again.
        DOTween.Kill(coin);

        // The spin starts at once and never ends on its own, while the rise and shrink wait for
        // delay; the shrink's OnComplete kills the spin after 0.4 s.
        coin.DOLocalRotate(new Vector3(0, 0, 360), 0.4f, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Incremental);

        coin.DOLocalMoveY(2, 0.4f)
            .SetEase(Ease.OutSine)
            .SetDelay(delay);

        coin.DOScale(Vector3.zero, 0.4f)
            .SetEase(Ease.InBack)
            .SetDelay(delay)
            .OnComplete(() => {
                DOTween.Kill(coin);
                // The resting pose is restored before the coin is hidden so a later ShowCoin
                // starts from it; CoinPosition below therefore reports the world position of that
                // resting pose.
                coin.localPosition = new Vector3(0, 0.5f, 0);
                coin.localEulerAngles = new Vector3(0, 60, 20);
                coin.localScale = Vector3.zero;
                coin.gameObject.SetActive(false);
                Singleton<VFXManager>.Instance.PlayVFX("coin", coin.transform);
                Singleton<Sound>.Instance.PlayEffect("coin");
                EvtArgs e = new EvtArgs
                {
                    CoinValue = coinValue,
                    CoinPosition = coin.transform.position
                };

                Singleton<UI>.Instance.EventHandler("E_CollectCoin", e); // collect
            });
    }

    public void ShowBorder()
    {
        Transform border = transform.Find("border");
        border.gameObject.SetActive(true);
        // Raises the border by 0.5 from its current height, so each call adds another 0.5.
        border.transform.localPosition = new Vector3(border.transform.localPosition.x, border.transform.localPosition.y + 0.5f, border.transform.localPosition.z);
    }

    public void HideItem()
    {
        item.gameObject.SetActive(false);
    }

    void HideBlock(float delay=0)
    {
        block.DOScale(Vector3.zero, 0.2f)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                block.gameObject.SetActive(false);
            });
    }

    public void LightGrid()
    {
        render_grid.material = Resources.Load<Material>(Consts.Path_Material + "grid00_light");
    }

    // Nhân vật đẩy
    public void OnRemoveItem()
    {
        // Returns early when the item is already gone or the tile is the start point, so GetItem
        // fires at most once per shown item.
        if (!IsContainsItem)
        {
            return;
        }

        if (isStartPoint)
        {
            return;
        }

        LightGrid();

        IsContainsItem = false;
        item.gameObject.SetActive(false);
        Singleton<VFXManager>.Instance.PlayVFX(itemID, transform); // Hiệu ứng vỡ đi
        // Random.Range with int bounds excludes the upper bound, so this picks hit_00 to hit_03.
        Singleton<Sound>.Instance.PlayEffect("hit_0" + Random.Range(0, 4));
        // Stops the rocking loop from ShowObject and clears the item's tilt.
        DOTween.Kill(item);
        item.localEulerAngles = Vector3.zero;
        EventManager.TriggerEvent("GetItem");
    }

    // Bị dẫm 1 lần
    public void OnBump(float duration = 0.1f)
    {
        // Lifts the mesh to 0.3 over duration seconds, and the second tween, delayed by the same
        // duration, drops it back to 0; the default 0.1 gives a 0.2 s hop.
        render_grid.transform.DOLocalMoveY(0.3f, duration)
        .SetEase(Ease.OutSine);

        render_grid.transform.DOLocalMoveY(0f, duration)
            .SetEase(Ease.InSine)
            .SetDelay(duration);
    }

    /// <summary>
    /// Example with delay 0.5 and the default 0.2: the block shrinks from 0.5 s to 0.7 s, the item
    /// is hidden and the block reactivated, and the block grows back from 0.7 s to 0.9 s. The flags
    /// below are cleared at once, not when the animation ends, and IsContainsDeco is left
    /// unchanged.
    /// </summary>
    public void Reset(float delay)
    {
        block.DOScale(Vector3.zero, resetGridDur)
            .SetDelay(delay)
            .OnComplete(() => {
                item.gameObject.SetActive(false);
                block.gameObject.SetActive(true);
            });
        block.DOScale(Vector3.one, resetGridDur)
            .SetDelay(delay + resetGridDur);
        isBlock = false;
        isActive = false;
        isStartPoint = false;
        isContainsItem = false;
    }
}
