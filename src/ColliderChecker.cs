/*
 * Forwards trigger contact with the tagged player to one of two inspector events, chosen by the
 * checker type. It fires once per physics step for as long as the player stays inside the trigger,
 * not once on entry.
 */
using UnityEngine;
using UnityEngine.Events;


public enum CheckerType { ViewChecker, AttackChecker }
public class ColliderChecker : MonoBehaviour
{
    public CheckerType checkerType = CheckerType.ViewChecker;
    public UnityEvent OnViewEvent;
    public UnityEvent OnAttackEvent;

    private void OnTriggerStay2D(Collider2D other)
    {
        // Colliders without the player tag are ignored.
        if (other.gameObject.CompareTag("Player"))
        {
            if (checkerType == CheckerType.ViewChecker)
            {
                if (OnViewEvent != null)
                {
                    OnViewEvent.Invoke();
                }
            }
            else if(checkerType == CheckerType.AttackChecker)
            {
                if (OnAttackEvent != null)
                {
                    OnAttackEvent.Invoke();
                }
            }
        }
    }
}
