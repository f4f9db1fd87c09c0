/*
 * A tooltip that, on Init, resets its local transform, optionally sets its text and fires the
 * Animator trigger "Show". Its Destroy method dispatches OnAnimationEndSignal before destroying
 * the GameObject, which the pooled hint views use to return themselves to their pools.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using TMPro;
using UnityEngine;
using strange.extensions.signal.impl;

[RequireComponent(typeof(Animator))]
public class TooltipSettings : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _message;

    public Signal OnAnimationEndSignal = new Signal();

    public void Init()
    {
        SetInitialData();
    }

    public void Init(string text)
    {
        SetInitialData();
        _message.text = text;
    }

    private void SetInitialData()
    {
        // Callers parent the tooltip with SetParent, which keeps world values by default, so local
        // position, scale and rotation are reset to sit at the holder's origin.
        var transform = base.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        GetComponent<Animator>().SetTrigger("Show");
    }

    public void Destroy()
    {
        OnAnimationEndSignal.Dispatch();    
        Destroy(gameObject);
    }
}
