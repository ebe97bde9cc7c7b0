/*
 * Grid-based player driven by a MonsterLove state machine. Swipes are read only in Wait. A move
 * asks GridManager for the grids along the swipe, then hops across them in chained 0.1 s tweens,
 * clearing and bumping each grid it lands on. Show puts the player into Wait once the pop-in ends.
 * Hide, Pause and Resume switch states from outside.
 */
using DG.Tweening;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using UnityEngine;

public class Player :Singleton<Player>
{
    public enum States { NonActive, Wait, Moving, Pause }

    public int row;
    public int col;

    /// <summary>
    /// The grids still to be visited in the current slide. EndMove consumes it from the front, and
    /// Resume reads it to tell whether a slide is unfinished.
    /// </summary>
    [SerializeField]
    private List<Grid> movableGrid;

    private Transform mesh;
    private Animator animator;
    /// <summary>
    /// Counts swipes that produced a move, not grids crossed.
    /// </summary>
    private int moveCounter = 0;
    private bool isPause = false;

    public States state = States.NonActive;
    public StateMachine<States> fsm;

    public int MoveCounter {
        get => moveCounter;set
        {
            moveCounter = value;
        }
    }
    public void Init(int r,int c)
    {
        row = r;
        col = c;
        var g = GridManager.Instance.GetGrid(r, c);
        // Only the position snaps to the grid; the state is left unchanged.
        transform.position = g.transform.position;
    }

    void Start()
    {
        // The state machine calls methods named State_Enter and State_Update for the current
        // state. That is why Wait_Update polls swipes only while in Wait.
        fsm = StateMachine<States>.Initialize(this);
        fsm.ChangeState(States.NonActive);


        mesh = transform.Find("mesh");
        // The mesh stays hidden until Show activates it.
        mesh.gameObject.SetActive(false);
        animator = mesh.GetComponent<Animator>();


        PlayAnimation("idle");
    }
    void Wait_Enter()
    {
    }
    void Wait_Update()
    {
        if (SwipeManager.IsSwipingLeft())
        {
            Move(Direction.Left);
        }
        else if (SwipeManager.IsSwipingRight())
        {
            Move(Direction.Right);
        }
        else if (SwipeManager.IsSwipingUp())
        {
            Move(Direction.Up);
        }
        else if (SwipeManager.IsSwipingDown())
        {
            Move(Direction.Down);
        }
    }

    void Move(Direction dir)
    {
        movableGrid = GridManager.Instance.GetMovableGrids(dir, row, col);

        // A blocked swipe still turns the player and plays the hit animation, but does not change
        // state or the counter.
        if (movableGrid.Count <= 0)
        {
            Debug.Log("can't move");
            Face(dir);
            PlayAnimation("hit");
            return;

        }



        // Leaving Wait before the tween starts means no new swipe is read until the slide ends.
        fsm.ChangeState(States.Moving);
        Face(dir);
        PlayAnimation("move");
        transform.DOMove(movableGrid[0].transform.position, 0.1f).SetEase(Ease.Linear).OnComplete(EndMove);
        moveCounter++;
    }


    /// <summary>
    /// Each landed tile loses its item and bumps before the next hop; the state returns to Wait
    /// only after the last tile, unless a pause or hide came during the slide.
    /// </summary>
    void EndMove()
    {

        var g = movableGrid[0];
        g.OnRemoveItem();
        g.OnBump();
        row = g.Row;
        col = g.Col;
        movableGrid.Remove(g);

        if (movableGrid.Count <= 0)
        {
            if (fsm.State == States.Moving)
            {
                // The check keeps a Pause or NonActive state set during the slide from being
                // overwritten with Wait.
                fsm.ChangeState(States.Wait);
            }
            PlayAnimation("hit");
            return;
        }

        transform.DOMove(movableGrid[0].transform.position, 0.1f).SetEase(Ease.Linear).OnComplete(EndMove);
    }

    public void Pause()
    {
        fsm.ChangeState(States.Pause);
    }
    public void Resume()
    {
        // A slide that the pause stopped goes on, and only its end opens input again.
        fsm.ChangeState(movableGrid != null && movableGrid.Count > 0 ? States.Moving : States.Wait);
    }

    void PlayAnimation(string id)
    {
        // Unknown ids fall through to the default case and trigger nothing.
        switch (id)
        {
            case "idle":
                animator.SetTrigger("OnIdle");
                break;
            case "hit":
                animator.SetTrigger("OnHit");
                break;
            case "move":
                animator.SetTrigger("OnMove");
                break;
            default:
                break;

        }
    }

    public void Hide()
    {
        // Kills running tweens on the mesh before the scale-down is started, so a pending Show
        // scale-up cannot finish and switch to Wait.
        DOTween.Kill(mesh);
        mesh.gameObject.SetActive(false);
        fsm.ChangeState(States.NonActive);
        mesh.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutBack);

    }

    public void Show(float delay = 0)
    {
        // Scale and rotation are reset so each show pops in facing down.
        mesh.localScale = Vector3.zero;
        mesh.localEulerAngles = Vector3.zero;


        DOVirtual.DelayedCall(delay,()=> { mesh.gameObject.SetActive(true); });
        // The state becomes Wait only when the scale tween completes, so input opens after the
        // delay plus 0.35 s.
        mesh.DOScale(Vector3.one, 0.35f).SetDelay(delay).SetEase(Ease.OutBack).OnComplete(() => { fsm.ChangeState(States.Wait); });
    }

    void Face(Direction dir)
    {
        // Left and Right map to yaw 90 and -90, Up to -180, and Down to 0.
        switch (dir)
        {
            case Direction.Left:
                mesh.localEulerAngles = new Vector3(0, 90, 0);
                break;
            case Direction.Right:
                mesh.localEulerAngles = new Vector3(0, -90,0);
                break;
            case Direction.Up:
                mesh.localEulerAngles = new Vector3(0, -180, 0);
                break;
            case Direction.Down:
                mesh.localEulerAngles = new Vector3(0, 0, 0);
                break;
            default:
                break;
        }
    }
}
